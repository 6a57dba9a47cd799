/*
 * Shows the local character's current mana as text. Each FixedUpdate looks the character up until
 * NetworkingBase has one, then rewrites the label only when the value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaChargeView : MonoBehaviour {

    [SerializeField] private Text manaChargeText;

    private Character myChar;
    /// <summary>
    /// Last value written, compared each step so the text is only rewritten on change.
    /// </summary>
    private int prevManaCharges;

    private void SetManaHanlder()
    {
        if (Singleton<NetworkingBase>.Instance.me != null)
        {
            myChar = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
        }
    }

    private void TryToSetText()
    {
        if (prevManaCharges == myChar.currentMana)
        {
            return;
        }
        manaChargeText.text = string.Format("{0}", myChar.currentMana);
        prevManaCharges = myChar.currentMana;
    }

    private void FixedUpdate()
    {
        if (myChar == null)
        {
           SetManaHanlder();
            return;
        }

        TryToSetText();
    }
}
