/*
 * Builds named scene objects the way the editor lays them out. Obj and Ui create the object, then
 * Place parents it and sets whether it is active. Add, Text, Image, Button and Toggle add a
 * component to one of those. Image looks up its sprite by the object's own name, and Button is
 * such an Image with a click listener. Set writes fields by reflection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the editor does when it lays out a scene: named objects, UI elements and the wiring of their buttons.
    /// </summary>
    public static class Make
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var obj = new GameObject(name);
            return Place(obj, parent, active);
        }

        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            // Passing RectTransform to the constructor gives the object a RectTransform instead of
            // a plain Transform, which UI layout needs.
            var obj = new GameObject(name, typeof(RectTransform));
            return Place(obj, parent, active);
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            // The component is added after Place, so with active false its Awake waits until the
            // object is activated.
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            var image = Ui(name, parent).AddComponent<Image>();
            // The object name doubles as the art key, e.g. "spr_progress_fill" loads the sprite of
            // that name.
            image.sprite = Art.Sprite(name);
            return image;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            var button = Image(name, parent).gameObject.AddComponent<Button>();
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn)
        {
            var toggle = Ui(name, parent).AddComponent<Toggle>();
            toggle.isOn = isOn;
            return toggle;
        }

        public static Transform Holder(string name = "prefabs")
        {
            // Objects parented under this inactive root stay inactive in the hierarchy, so their
            // components do not run Awake or Start.
            return Obj(name, null, false).transform;
        }

        /// <summary>
        /// Sets a serialized field the way the editor's inspector does, private ones included.
        /// </summary>
        public static void Set(object component, string field, object value)
        {
            var type = component.GetType();
            System.Reflection.FieldInfo info = null;
            // GetField with NonPublic does not return a base class's private fields, so the loop
            // walks up BaseType until it finds the field or the type becomes null.
            for (; info == null && type != null; type = type.BaseType)
                info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (info == null)
                throw new System.MissingFieldException(component.GetType().Name, field);
            info.SetValue(component, value);
        }

        static GameObject Place(GameObject obj, Transform parent, bool active)
        {
            if (parent != null)
                obj.transform.SetParent(parent, false);
            obj.SetActive(active);
            return obj;
        }
    }
}
