/*
 * A sliding message whose background grows to fit its text and which hides itself when its
 * animation finishes.
 */
using Giant;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SlideMessageItem : MonoBehaviour
{
    [SerializeField]
    private STAnimationItem m_AnimationItem;

    [SerializeField]
    private STText m_Text;

    [SerializeField]
    private STImage m_ImageBG;

    private Vector2 m_OrgBgSize;

    private void Awake()
    {
        // Captures the designed background size before any text changes it, and later uses it as
        // padding.
        this.m_OrgBgSize = this.m_ImageBG.rectTransform.sizeDelta;
   }

    public void SetDescText(string desc)
    {
        this.m_Text.text = desc;
        // Background equals the text's preferred size plus the original size; for example, 200×40
        // text on a 30×20 original gives 230×60.
        this.m_ImageBG.rectTransform.sizeDelta = new Vector2(this.m_Text.preferredWidth, this.m_Text.preferredHeight) + this.m_OrgBgSize;
    }

    public void Play()
    {
        this.m_AnimationItem.Play();
        // The completion handler deactivates the object, so a replayed message must be set active
        // again first.
        this.m_AnimationItem.SetOnCompleteAction(delegate (STEffectItem item)
        {
            base.gameObject.SetActive(false);
        });
    }
}
