// Stand-in for Unity's engine (not the real engine): Animator; the host's part declares the parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9,
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class Animator : Behaviour
    {
        internal List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
        internal Dictionary<string, float> m_Values = new Dictionary<string, float>();
        internal List<string> m_Curves = new List<string>();

        // host-only: declares a parameter of the controller.
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            m_Parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            m_Values[name] = 0f;
        }

        // host-only: marks a float parameter as driven by an animation curve.
        public void SetCurveControlled(string name) => m_Curves.Add(name);

        public bool isInitialized => gameObject.activeInHierarchy;
        public int parameterCount => m_Parameters.Count;
        public AnimatorControllerParameter[] parameters => m_Parameters.ToArray();
        public AnimatorControllerParameter GetParameter(int index) => m_Parameters[index];
        public bool IsParameterControlledByCurve(string name) => m_Curves.Contains(name);

        bool Has(string name)
        {
            if (!m_Values.ContainsKey(name))
                Debug.LogWarning("Parameter '" + name + "' does not exist.");
            return m_Values.ContainsKey(name);
        }

        float Get(string name) => Has(name) ? m_Values[name] : 0f;

        void Set(string name, float value)
        {
            if (Has(name))
                m_Values[name] = value;
        }

        public bool GetBool(string name) => Get(name) != 0f;
        public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
        public float GetFloat(string name) => Get(name);
        public void SetFloat(string name, float value) => Set(name, value);
        public int GetInteger(string name) => (int)Get(name);
        public void SetInteger(string name, int value) => Set(name, value);
        /// <summary>
        /// Nothing here ever clears a trigger once set, while in Unity a transition that uses a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => Set(name, 1f);
    }
}
