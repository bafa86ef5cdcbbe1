/*
 * Static helpers for logging, clearing object hierarchies, inverting colors, building single-axis
 * rotations and wiring EventTrigger callbacks on game objects; the theme components use Inverse
 * for their inverted mode.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine.Events;
using UEventTrigger = UnityEngine.EventSystems.EventTrigger;

namespace Common {
    public static class UTools {
        public static void P(string format, params object[] args) {
            Debug.Log(string.Format(format, args));
        }

        // clear gameobject.
        public static void DestroyAllChildren(GameObject obj) {
            // Only direct children are visited, and Destroy takes effect at the end of the frame,
            // so destroying children while iterating the transform does not disturb the loop.
            foreach (Transform child in obj.transform) {
                MonoBehaviour.Destroy(child.gameObject);
            }
        }

        // invert rgb.
        public static Color Inverse(Color c) {
            // For example, (0.2, 0.5, 1, 0.8) becomes (0.8, 0.5, 0, 0.8), with alpha unchanged.
            return new Color(1 - c.r, 1 - c.g, 1 - c.b, c.a);
        }

        /// <summary>
        /// Make quaternion from angle. [-2 PI, 2 PI] -> [-1, 1]
        /// </summary>
        public static Quaternion AngleX2Quaternion(float angle) {
            // This is the half-angle form with the angle in radians: PI gives (1, 0, 0, 0), a 180
            // degree turn about X.
            float a = angle / 2;
            return new Quaternion(Mathf.Sin(a), 0, 0, Mathf.Cos(a));
        }

        public static Quaternion AngleY2Quaternion(float angle) {
            float a = angle / 2;
            return new Quaternion(0, Mathf.Sin(a), 0, Mathf.Cos(a));
        }

        public static Quaternion AngleZ2Quaternion(float angle) {
            float a = angle / 2;
            return new Quaternion(0, 0, Mathf.Sin(a), Mathf.Cos(a));
        }

        /// <summary>
        /// Add event trigger to game object.
        /// </summary>
        public static void AddTrigger(this GameObject obj, UnityEngine.EventSystems.EventTriggerType type, UE.UnityAction<UnityEngine.EventSystems.BaseEventData> cb) {
            // Assumes obj already has an EventTrigger; each call appends a new entry, so repeated
            // calls stack listeners.
            var et = obj.GetComponent<UEventTrigger>();
            var en = new UEventTrigger.Entry();
            en.eventID = type;
            en.callback = new UEventTrigger.TriggerEvent();
            en.callback.AddListener(cb);
            et.triggers.Add(en);
        }

        /// <summary>
        /// Add event trigger to game object.
        /// </summary>
        public static void AddTrigger(this GameObject obj, UnityEngine.EventSystems.EventTriggerType type, Action cb) {
            // Wraps the parameterless callback in a lambda that ignores the event data.
            AddTrigger(obj, type, data => cb.Invoke());
        }

        /// <summary>
        /// Remove all event trigger from game object.
        /// </summary>
        public static void ClearTrigger(this GameObject obj) {
            // Removes every entry, including ones set up in the Inspector.
            var et = obj.GetComponent<UEventTrigger>();
            et.triggers.Clear();
        }
    }
}
