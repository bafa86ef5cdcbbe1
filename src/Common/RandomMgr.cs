/*
 * Gives shared access to one System.Random through the inherited Instance property.
 */
using System;

namespace Common {
    public class RandomMgr : Singleton<Random> {
    }
}
