/*
 * Helpers for creating and removing GameObjects. CreateFromResources loads a Resources asset and
 * instantiates it. The Destroy overloads hide and detach an object before scheduling its
 * destruction. The Clone overloads copy an object under its own parent or a given one, carrying
 * over its local position, scale and rotation.
 */
using UnityEngine;

namespace JALNEDOR
{
    public static class GameObjectExtensions
    {
        public static GameObject CreateFromResources(string path)
        {
            Object loadedObject = Resources.Load(path);
            loadedObject = Object.Instantiate(loadedObject);
            GameObject addedObject = loadedObject as GameObject;
            addedObject.name = loadedObject.name;
            return addedObject;
        }

        public static void Destroy(this GameObject gameObject)
        {
            // A delay of zero asks Unity to destroy the object at the end of the current frame
            // instead of after a wait.
            gameObject.Destroy(0f);
        }

        public static void Destroy(this GameObject gameObject, float time)
        {
            if (gameObject == null) { return; }
            // Outside play mode this method does nothing, so in the editor the object is left
            // untouched.
            if (Application.isPlaying == true)
            {
                // Until the delayed Destroy runs, the object is deactivated, renamed, unparented
                // and scaled to zero, so it neither shows nor stays under its old hierarchy.
                gameObject.SetActive(false);
                gameObject.name = "__DestroyGameObject";
                gameObject.transform.parent = null;
                gameObject.transform.localScale = Vector3.zero;
                gameObject.transform.localPosition = Vector3.zero;
                if (gameObject != null && gameObject.GetComponent<Renderer>() != null && gameObject.GetComponent<Renderer>().material != null)
                {
                    gameObject.GetComponent<Renderer>().material.mainTexture = null;
                    gameObject.GetComponent<Renderer>().material = null;
                }
                Object.Destroy(gameObject, time);
            }
        }

        public static GameObject Clone(this GameObject gameObject, bool? active = null, Transform parent = null)
        {
            if (gameObject == null) { return null; }

            GameObject cloneObject = GameObject.Instantiate<GameObject>(gameObject);
            cloneObject.name = gameObject.name;
            // With no parent given, the clone becomes a sibling of the source. Passing false to
            // SetParent keeps local values, and the next three lines then copy them from the
            // source.
            if (parent == null) { cloneObject.transform.SetParent(gameObject.transform.parent, false); }
            else { cloneObject.transform.SetParent(parent.transform, false); }
            cloneObject.transform.localPosition = gameObject.transform.localPosition;
            cloneObject.transform.localScale = gameObject.transform.localScale;
            cloneObject.transform.localRotation = gameObject.transform.localRotation;
            if (active != null) { cloneObject.SetActive(active.Value); }

            // 返す
            return cloneObject;
        }

        /// <summary>
        /// Returns null when the source is null. Otherwise it returns the GetComponent result on
        /// the clone, whose active state and parent follow the Clone overload above.
        /// </summary>
        public static T Clone<T>(this GameObject gameObject, bool? active = null, Transform parent = null) where T : class
        {
            if (gameObject == null) { return null; }
            GameObject cloneObject = gameObject.Clone(active, parent);
            return cloneObject.GetComponent<T>();
        }
    }
}
