/*
 * Keeps one heart image per remaining life as children of this object, starting from
 * characterSettings.lifeCount. SetLifes grows or shrinks the hearts list to the requested count.
 * Heart sizes are multiplied by the in-game UI canvas scale, and the layout spacing is divided by
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LifeChargesView : MonoBehaviour
{
    [SerializeField] private GameObject heartImageSample;
    [SerializeField] private RectTransform LifeCharges;

    /// <summary>
    /// X scale of the IngameUIManager's RectTransform, read once in Start.
    /// </summary>
    private float UILocalScale;

    private List<GameObject> hearts = new List<GameObject>();

    private void Start()
    {
        UILocalScale = Singleton<IngameUIManager>.Instance.GetComponent<RectTransform>().localScale.x;
        var layout = LifeCharges.GetComponent<HorizontalLayoutGroup>();
        layout.spacing = layout.spacing / UILocalScale;

        SetLifes(Singleton<SettingsManager>.Instance.characterSettings.lifeCount);
    }

    public void SetLifes(int lifesCount)
    {
        // The count is captured before the loops because hearts.Count changes while they run.
        var currentLifesCount = hearts.Count;

        if (lifesCount > hearts.Count)
        {
            for (int i = 0; i < lifesCount - currentLifesCount; i++)
            {
                var heart = Instantiate(heartImageSample);

                heart.GetComponent<LayoutElement>().minHeight *= Singleton<IngameUIManager>.Instance.GetComponent<RectTransform>().localScale.x;
                heart.GetComponent<LayoutElement>().minWidth *= Singleton<IngameUIManager>.Instance.GetComponent<RectTransform>().localScale.x;
                heart.transform.SetParent(transform);
                hearts.Add(heart);
            }
        }

        if (lifesCount < hearts.Count)
        {
            // Hearts are removed from the front; e.g. 3 hearts and lifesCount 1 destroys two,
            // leaving one.
            for (int i = 0; i < currentLifesCount - lifesCount; i++)
            {
                if (hearts.Count > 0)
                {
                    Destroy(hearts[0].gameObject);
                    hearts.RemoveAt(0);
                }
            }
        }
    }
}
