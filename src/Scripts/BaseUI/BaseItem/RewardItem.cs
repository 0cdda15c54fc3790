/*
 * Base for reward icons: every setter is an empty virtual hook, so a subclass overrides only the
 * kinds it can draw, and calls meant for other kinds do nothing. RewardItemSlotItem picks a
 * subclass prefab per reward kind and forwards its calls here. Adding a new kind means adding the
 * hook here and overriding it in the subclass that draws it.
 */
using AL;
using UnityEngine;

public class RewardItem : MonoBehaviour
{
	/// <summary>
	/// Read publicly but written only by subclasses, such as RewardHeroItem's datatable SetHero; it
	/// stays 0 until a subclass sets it.
	/// </summary>
	public int idItem
	{
		get; protected set;
	}

    public virtual void SetGrayScale(bool isGrayScale)
    {
    }

    public virtual void ShowRankEffect(bool isShow)
    {
    }

	public virtual void ShowBonusEffect(bool isShow)
    {
    }

    public virtual void SetUseTooltip(bool isUseTooltip)
	{

	}

    public virtual void SetMyItemData(bool isMyItem)
    {

    }

	public virtual void SetItem(int idItem, int count, string SetCountFormat)
    {
	}

    public virtual void SetItemForEPCard(int idItem, int count)
    {

    }

    public virtual void SetInventoryItem(int idItem)
    {
    }

    public virtual void SetInscription(int idInscriptionData)
    {
    }

    public virtual void SetSprite(SpriteType spriteType, int rankFrame, int count)
    {
    }

    public virtual void SetRandomItem(string iconName)
    {
    }

    public virtual void SetPost(string idPost)
    {
    }

    public virtual void SetGiant(int idGiant)
    {
    }

    public virtual void SetItemForGrayMask(int idItem, int count)
    {
    }

    public virtual void SetSystemResourceBackground()
    {
    }

    public virtual void SetBackground(int rank)
    {
        //do nothing on default
    }

    public virtual void SetFeverStar(int count)
    {
    }

    /// <summary>
    /// Both count checks return false in the base, so a caller sees false whenever the active
    /// subclass does not override them.
    /// </summary>
    public virtual bool SetItemHaveCount(int idItem, int requiredCount)
    {
        return false;
    }
    public virtual bool SetItemRequiredCount(int idItem, int requiredCount)
    {
        return false;
    }

    public virtual void SetUnEquipedItem()
    {
    }

    public virtual void SetCore(int idCore)
    {
    }

    public virtual void SetCore(int idCore, int count)
    {
    }

    public virtual void SetCore(int idDTCore, int rank, int evo, int idItem, int count = 0)
    {
    }

    public virtual void SetHero(int idHero)
    {
    }

    public virtual void SetHero(int idDTHero, int evo,int idItem = 0)
    {
    }

    public virtual void SetBMMix(int idItem, int data, int count)
    {

    }
}
