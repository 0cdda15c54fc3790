/*
 * Shows a giant's face and level through a GameGiantListItem child made on first use, with an
 * optional number badge. Both public SetData overloads only resolve the level and face image, from
 * a GiantSlot or from Datatable by giant id, then share the private SetData.
 */
using UnityEngine;

public class GuildGiantListItem : MonoBehaviour
{
	[SerializeField] private STPrefabGenerator m_GameGiantItemPrefabGenerator;
	[SerializeField] private GameObject m_NumberObject;
	[SerializeField] private STText m_NumberText;

	private GameGiantListItem m_GameGiantListItem;

	public void SetData(GiantSlot giantSlot, int number = -1)
	{
		var level = giantSlot.level;
		var faceImage = giantSlot.faceImage;

		SetData(level, faceImage, number);
	}

	public void SetData(int idGiant, int level, int number = -1)
	{
		var faceImage = Datatable.Inst.GetGiantFaceImage(idGiant);

		SetData(level, faceImage, number);
	}

	private void SetData(int level, string faceImage, int number)
	{
		MakeGiantItem();
		m_GameGiantListItem.SetData(level, faceImage);

		// The default number of -1 hides the badge; 0 or more shows it.
		if (number >= 0)
		{
			m_NumberText.text = number.ToString();
			m_NumberObject.SetActive(true);
		}
		else
		{
			m_NumberObject.SetActive(false);
		}
	}

	/// <summary>
	/// Creates the child once; grayscale is cleared only at creation, so a later SetGrayScale(true)
	/// stays until it is changed.
	/// </summary>
	private void MakeGiantItem()
	{
		if (m_GameGiantListItem != null)
		{
			return;
		}

		m_GameGiantListItem = m_GameGiantItemPrefabGenerator.Get<GameGiantListItem>();
		m_GameGiantListItem.SetGrayScale(false);
	}

	/// <summary>
	/// Does nothing before the first SetData has made the child.
	/// </summary>
	public void SetGrayScale(bool value)
	{
		if (m_GameGiantListItem != null)
		{
			m_GameGiantListItem.SetGrayScale(value);
		}
	}
}
