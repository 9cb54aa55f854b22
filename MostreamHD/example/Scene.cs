using MostreamHD;
using MostreamHD.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The object tree DataInfoPanel looks up, as a scene would hold it: the root with its HandView and
/// PanelStack, the two hands, and the panel with its buttons and DataInfoPage.
/// </summary>
public class Scene
{
    public static readonly string[] Rows =
    {
        "DataThumbL", "DataIndexL", "DataMiddleL", "DataRingL", "DataPinkyL",
        "DataThumbR", "DataIndexR", "DataMiddleR", "DataRingR", "DataPinkyR",
    };

    /// <summary>The header labels as authored in the scene (the Chinese ones).</summary>
    public static readonly string[] Header = { "拇指", "食指", "中指", "无名指", "小指", "拇指", "食指", "中指", "无名指", "小指" };

    public readonly GameObject Root = new GameObject("Canvas");
    public readonly PanelStack Stack;
    public readonly DataInfoPanel Panel;
    public readonly HandController Left, Right;
    public readonly Button BtnCapturePage, BtnDataPage;
    public readonly GameObject DataInfoPage;

    public Scene()
    {
        var hands = Add("Hands", Root);
        Root.AddComponent<HandView>().HandObjs = hands;
        Left = Add("Hand_L", hands).AddComponent<HandController>();
        Right = Add("Hand_R", hands).AddComponent<HandController>();

        var panel = Add("DataInfoPanel", Root);
        Panel = panel.AddComponent<DataInfoPanel>();
        BtnCapturePage = AddButton("BtnCapturePage", panel);
        BtnDataPage = AddButton("BtnDataPage", panel);
        DataInfoPage = Add("DataInfoPage", panel);
        var header = Add("HeaderBar", DataInfoPage);
        foreach (var h in Header)
            Add("Finger", header).AddComponent<Text>().text = h;
        var equip = Add("EquipBar", DataInfoPage);
        for (var i = 0; i < 4; i++)
        {
            var o = Add("Equip" + i, equip);
            if (i % 2 == 1) o.AddComponent<Text>();
        }
        foreach (var row in Rows)
        {
            var r = Add(row, DataInfoPage);
            // Labels at 1, 3, 5, 8 and 11; sliders at the other places.
            for (var i = 0; i < 12; i++)
            {
                var o = Add(row + i, r);
                if (i == 1 || i == 3 || i == 5 || i == 8 || i == 11) o.AddComponent<Text>();
                else o.AddComponent<Slider>();
            }
        }

        Stack = Root.AddComponent<PanelStack>();
        Stack.FirstPanel = Panel;
    }

    /// <summary>Runs frames of the engine's loop, 60 per second.</summary>
    public void RunFrames(int count)
    {
        for (var i = 0; i < count; i++)
            FrameLoop.Tick(Root, 1f / 60);
    }

    public Component Cell(string row, int child) => DataInfoPage.transform.Find(row).GetChild(child);

    private static GameObject Add(string name, GameObject parent)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent.transform);
        return o;
    }

    private static Button AddButton(string name, GameObject parent)
    {
        var o = Add(name, parent);
        Add("Text", o).AddComponent<Text>();
        return o.AddComponent<Button>();
    }
}
