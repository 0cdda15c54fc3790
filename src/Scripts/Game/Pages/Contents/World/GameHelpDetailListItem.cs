using UnityEngine;
using UnityEngine.UI;

public class GameHelpDetailListItem : STScrollRectItem
{
    [SerializeField]
    private STText m_TextDesc = null;

    private Datatable.HelpText m_HelpData;
    public Datatable.HelpText HelpData { get { return m_HelpData; } }

    public void SetData(Datatable.HelpText helpData)
    {
        m_HelpData = helpData;
        m_TextDesc.text = helpData.Text;
        // 스크롤 리스트 아이템이 비활성화 된 상태로 시작하기 때문에, 강제로 캔버스를 업데이트 해준다
        Canvas.ForceUpdateCanvases();
        height = m_TextDesc.preferredHeight;
    }

}
