/*
 * Places an image just left of the Text on the same object. Setting text prefixes four spaces as
 * room for the image and moves the image left by half the text's preferred width.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachImageFromText : MonoBehaviour
{
    public Image m_Img;
    Text m_Text;
    public string text
    {
        get { return m_Text.text; }
        set {
			// The setters fetch the Text themselves because they can run before Awake.
			if (m_Text == null)
			{
				m_Text = this.gameObject.GetComponent<Text>();
			}
			m_Text.text = "    " + value;
			// Preferred width 200 puts the image at local x -100, which is the text's left edge
			// when the image shares the text's origin and the text is centered on it.
			m_Img.transform.localPosition = new Vector3( -m_Text.preferredWidth / 2f, 0f, 0f);
        }
    }

    public Color color
    {
        get { return m_Text.color; }
        set
        {
            if (m_Text == null)
            {
                m_Text = this.gameObject.GetComponent<Text>();
            }
            m_Text.color = value;
        }
    }

    void Awake()
    {
        if (m_Text == null)
        {
            m_Text = this.gameObject.GetComponent<Text>();
        }

    }
}
