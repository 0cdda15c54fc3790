/*
 * Shows one tower's face image and level in a list entry. Both public SetData overloads work out a
 * face image name and a level, then pass them to the private overload, which draws them and hides
 * the cover.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTowerListItem : MonoBehaviour {

    [SerializeField]
    private STRawImage m_FaceRawImage;

    [SerializeField]
    private GameObject m_CoverObject;

    [SerializeField]
    private STText m_TextLevel;

    public void SetData(int idTower)
    {
        // Looks up an owned tower in the account store by its tower id.
        GiantTowerData giantTowerData = AccountDataStore.instance.towers[idTower];
        SetData(giantTowerData.faceImage, giantTowerData.level);
    }

    public void SetData(int idDTTower, int level)
    {
        Datatable.TowerData dtTower;
        // If the table id is unknown, the method returns early and the entry keeps whatever face
        // and level it showed before.
        if (!Datatable.Inst.dtTowerData.TryGetValue(idDTTower, out dtTower))
            return;

        SetData(Datatable.Inst.GetCharFaceImage(dtTower.CharID), level);
    }

    private void SetData(string faceImage, int level)
    {
        Giant.Util.SetFaceSprite(m_FaceRawImage,
            AssetBundleManager.Inst.GetFaceSprite(faceImage),
            ImageFillOrigin.Top);
        m_TextLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, level);
        m_CoverObject.SetActive(false);
    }
}
