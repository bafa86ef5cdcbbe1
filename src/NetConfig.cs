/*
 * A Config subclass that adds nothing and only calls the base constructor.
 */
using Common;

class NetConfig : Config {
	public NetConfig() : base() {
	}
}
