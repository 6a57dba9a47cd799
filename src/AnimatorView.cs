/*
 * Keeps an Animator's parameters in step across the network by sending only changes. GetData
 * samples each parameter and returns those whose value differs from what was last sent, keyed by
 * parameter index, and ReceiveData applies such a dictionary to the local Animator. Triggers are
 * sampled every FixedUpdate into a cache, so a trigger set between sends is still reported. When
 * anyone joins the room, the record of sent values is reset, so the next GetData carries the full
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorView : NetworkViewBehaviour
{
    [Serializable]
    public struct AnimationSyncType
    {
        public string parameterName;
        public AnimationSyncTypeEnum synchronizeType;
    }

    /// <summary>
    /// Gets an entry for every Animator parameter: InitAnimationsList adds any missing one as
    /// Discrete and keeps entries already set in the inspector.
    /// </summary>
    [SerializeField] private List<AnimationSyncType> animationSyncTypeList;

    private Animator animator;
    private AnimatorControllerParameter[] parameters;
    /// <summary>
    /// Names of triggers seen set since the last GetData.
    /// </summary>
    private List<string> triggersCache = new List<string>();
    /// <summary>
    /// Last value sent for each parameter index; a null entry forces the next GetData to send that
    /// parameter.
    /// </summary>
    private Dictionary<byte, object> lastSendedData = new Dictionary<byte, object>();

    void Awake()
    {
        // Must run first, because it assigns animator, which the next line reads.
        InitAnimationsList();
        parameters = animator.parameters;
    }

    private void OnDestroy()
    {
        if (NetworkingBase.Instance == null)
            return;

        NetworkingBase.Instance.OnSomeoneJoinRoom -= InitLastSendDataList;
    }

    public void InitAnimationsList()
    {
        animator = GetComponent<Animator>();

        if (animationSyncTypeList == null)
        {
            animationSyncTypeList = new List<AnimationSyncType>();
        }

        // With an uninitialized Animator the list is not extended, the sent-value record is not
        // seeded and no join handler is registered.
        if (!animator.isInitialized)
            return;

        for (int i = 0; i < animator.parameterCount; i++)
        {
            var parameter = animator.GetParameter(i);

            if (!animationSyncTypeList.Exists(param => parameter.name == param.parameterName))
            {
                animationSyncTypeList.Add(new AnimationSyncType()
                {
                    parameterName = parameter.name,
                    synchronizeType = AnimationSyncTypeEnum.Discrete
                });
            }
        }

        // Seeds every index with null so the first GetData sends all parameters; the same reset
        // runs on each OnSomeoneJoinRoom, so a newcomer gets the full state. The data argument is
        // ignored.
        InitLastSendDataList(null);

        if (NetworkingBase.Instance != null)
            NetworkingBase.Instance.OnSomeoneJoinRoom += InitLastSendDataList;
    }

    private void InitLastSendDataList(Dictionary<byte, object> data)
    {
        lastSendedData = new Dictionary<byte, object>();

        for (int i = 0; i < animator.parameterCount; i++)
        {
            lastSendedData.Add((byte)i, null);
        }
    }


    #region Newtwork Callbacks

    /// <summary>
    /// Get animator parameters values
    /// </summary>
    /// <returns>Dictionary of new values, diff. keys - parameter index, values - parameter value</returns>
    public override object GetData()
    {
        Dictionary<byte, object> values = new Dictionary<byte, object>();

        for (int i = 0; i < animator.parameterCount; i++)
        {
            var parameterValue = GetParameterValue(animator.GetParameter(i));

            // A recorded null never equals a real value, so reset entries are always resent; e.g.
            // a bool recorded as true that now reads false is sent and recorded as false.
            if (!lastSendedData.ContainsKey((byte)i) || !parameterValue.Equals(lastSendedData[(byte)i]))
            {
                values.Add((byte)i, parameterValue);
                lastSendedData[(byte)i] = parameterValue;
            }
        }

        triggersCache = new List<string>();

        return values;
    }

    /// <summary>Set animator parameters new values</summary>
    /// <param name="data">Dictionary of new values, diff. keys - parameter index, values - parameter value</param>
    public override void ReceiveData(object data)
    {
        // Keys are indices into the Animator's parameter order, so sender and receiver must use
        // the same parameter layout.
        var animatorData = data as Dictionary<byte, object>;
        foreach (var parameter in animatorData)
        {
            SetParameterValue(animator.GetParameter(parameter.Key), parameter.Value);
        }
    }

    #endregion

    void FixedUpdate()
    {
        CacheTriggers();
    }


    private object GetParameterValue(AnimatorControllerParameter parameter)
    {
        switch (parameter.type)
        {
            case AnimatorControllerParameterType.Bool:
                return animator.GetBool(parameter.name);
            case AnimatorControllerParameterType.Float:
                // Curve-driven floats are reported as 0 and ignored on receipt, leaving each
                // side's curve to drive them locally.
                if (animator.IsParameterControlledByCurve(parameter.name))
                    return 0;
                else
                    return animator.GetFloat(parameter.name);
            case AnimatorControllerParameterType.Int:
                return animator.GetInteger(parameter.name);
            // A trigger reads true once if it was cached since the last send, and its name is
            // removed; e.g. cached "Jump" gives true and is recorded, and the next send sees false
            // and transmits false.
            case AnimatorControllerParameterType.Trigger:

                for (int i = 0; i < triggersCache.Count; i++)
                {
                    if (triggersCache[i] == parameter.name)
                    {
                        triggersCache.RemoveAt(i);
                        return true;
                    }
                }
                return false;
            default:
                return new object();
        }
    }

    private void SetParameterValue(AnimatorControllerParameter parameter, object value)
    {
        switch (parameter.type)
        {
            case AnimatorControllerParameterType.Bool:
                animator.SetBool(parameter.name, Convert.ToBoolean(value));
                break;
            case AnimatorControllerParameterType.Float:
                if (animator.IsParameterControlledByCurve(parameter.name))
                    return;
                else
                    animator.SetFloat(parameter.name, (float)Convert.ToDouble(value));
                break;
            case AnimatorControllerParameterType.Int:
                animator.SetInteger(parameter.name, Convert.ToInt32(value));
                break;
            case AnimatorControllerParameterType.Trigger:
                // Only true fires the trigger; false just reports that an earlier firing is over
                // and needs no action.
                if (Convert.ToBoolean(value))
                {
                    animator.SetTrigger(parameter.name);
                }
                break;
        }
    }

    public void CacheTriggers()
    {
        // GetBool reports whether a trigger is currently set; checking every FixedUpdate records
        // it while set, even if the Animator clears it before GetData runs.
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Trigger
                && !triggersCache.Contains(parameters[i].name)
                && animator.GetBool(parameters[i].name))
            {
                triggersCache.Add(parameters[i].name);
            }
        }
    }
}
