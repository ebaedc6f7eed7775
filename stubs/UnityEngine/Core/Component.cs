// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with the component lookups.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        // The owner; set by GameObject.AddComponent before any message runs.
        internal GameObject standInGameObject;

        // Lifecycle state kept by the engine stand-in.
        internal bool standInAwoken;
        internal bool standInEnabledCalled;
        internal bool standInStarted;

        public GameObject gameObject
        {
            get { return standInGameObject; }
        }

        public Transform transform
        {
            get { return standInGameObject != null ? standInGameObject.transform : null; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            // Setting goes through GameObject.tag, so any string is kept here, while Unity throws
            // for a tag that is not defined.
            set { gameObject.tag = value; }
        }

        internal override string GetStandInName()
        {
            return standInGameObject != null ? standInGameObject.name : base.GetStandInName();
        }

        internal override void SetStandInName(string value)
        {
            if (standInGameObject != null)
            {
                standInGameObject.name = value;
            }
            else
            {
                base.SetStandInName(value);
            }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>(false);
        }
    }
}
