/*
 * Runs the on-screen controls and panels. Awake maps the four direction buttons to world
 * directions and hooks their press and release through MyEvent. The hooks keep playerDir, an
 * ordered list of held buttons that BlueCatPlayer reads every frame. Attack, restart, menu and
 * slider controls are wired to handlers that call the player and BlueCatMgr singletons or resize
 * panels. RefreshHp and the win and lose panels are called from the player and BlueCatMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlueCatUIMgr : MonoBehaviour
{
    public static BlueCatUIMgr instance;

    [SerializeField]
    Transform contentHP;

    [SerializeField]
    Button btnAttack;

    [SerializeField]
    Button btnUp;
    [SerializeField]
    Button btnDown;
    [SerializeField]
    Button btnLeft;
    [SerializeField]
    Button btnRight;

    [SerializeField]
    GameObject panelWin;

    [SerializeField]
    Button btnWin;

    [SerializeField]
    Text textWin;

    string textWinLittle = "切, 不过是侥幸而已, 这次算你运气好, 好了, 结束了, 我命令你卸载这个游戏, 现在就卸载, 还不快去!";

    string textWinBig = "<color=grey>这人确实厉害(小声嘀咕), </color>好了, 结束了, 我命令你卸载这个游戏, 现在就卸载, 还不快去!";

    string textWinCheat = "<color=red>我知道你作弊了, </color>好了, 结束了, 我命令你卸载这个游戏, 现在就卸载, 还不快去!";

    [SerializeField]
    GameObject panelLose;

    [SerializeField]
    Button btnLose;

    [SerializeField]
    Button btnMenu;

    [SerializeField]
    GameObject panelMenu;

    [SerializeField]
    Slider sliderLeft;
    [SerializeField]
    Slider sliderRight;

    [SerializeField]
    Transform panelLeft;
    [SerializeField]
    Transform panelRight;

    /// <summary>
    /// Static so BlueCatPlayer can read it without a reference; rebuilt in each Awake.
    /// </summary>
    public static Dictionary<Button, Vector3> btnToVector3;

    /// <summary>
    /// Held direction buttons, newest first; each button appears at most once.
    /// </summary>
    public static List<Button> playerDir;

    void Awake()
    {
        instance = this;
        btnToVector3 = new Dictionary<Button, Vector3>();
        btnToVector3.Add(btnUp, Vector3.forward);
        btnToVector3.Add(btnDown, Vector3.back);
        btnToVector3.Add(btnLeft, Vector3.left);
        btnToVector3.Add(btnRight, Vector3.right);

        playerDir = new List<Button>();
        // Assigning MyDown and MyUp replaces any callback set earlier rather than adding to it.
        MyEvent.Get(btnUp).MyDown = () => { AddBtnInList(btnUp); };
        MyEvent.Get(btnUp).MyUp = () => { RemoveBtnOutList(btnUp); };

        MyEvent.Get(btnDown).MyDown = () => { AddBtnInList(btnDown); };
        MyEvent.Get(btnDown).MyUp = () => { RemoveBtnOutList(btnDown); };

        MyEvent.Get(btnLeft).MyDown = () => { AddBtnInList(btnLeft); };
        MyEvent.Get(btnLeft).MyUp = () => { RemoveBtnOutList(btnLeft); };

        MyEvent.Get(btnRight).MyDown = () => { AddBtnInList(btnRight); };
        MyEvent.Get(btnRight).MyUp = () => { RemoveBtnOutList(btnRight); };

        btnLose.onClick.AddListener(ReStartGame);
        btnWin.onClick.AddListener(ReStartGame);
        btnAttack.onClick.AddListener(ClickAttackBtn);
        btnMenu.onClick.AddListener(ShowOrHideMenuPanel);
        sliderLeft.onValueChanged.AddListener((float value) => { OnSliderValueChangedLeft(value); });
        sliderRight.onValueChanged.AddListener((float value) => { OnSliderValueChangedRight(value); });
    }

    void AddBtnInList(Button btn)
    {
        // Removing first keeps each button once and moves a re-pressed one to the front.
        if (playerDir.Contains(btn))
        {
            playerDir.Remove(btn);
        }
        playerDir.Insert(0, btn);
    }

    void RemoveBtnOutList(Button btn)
    {
        if (playerDir.Contains(btn))
        {
            playerDir.Remove(btn);
        }
    }

    void ClickAttackBtn()
    {
        BlueCatPlayer.instance.Attack();
    }

    public void RefreshHp(float hp)
    {
        // Ceil shows a partial point as a full icon, e.g. hp 2.25 lights 3 icons; children at or
        // past that count are hidden, and hp above childCount lights them all.
        int h = (int)Mathf.Ceil(hp);
        for (int i = 0; i < contentHP.childCount; i++)
        {
            if (i < h)
            {
                contentHP.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                contentHP.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void ShowWinPanel()
    {
        panelWin.SetActive(true);
        float hp = BlueCatPlayer.instance.hp;
        // Starting at 3 and gaining 1 per kill over 5 cats, a player never hit ends at 8, which
        // lands in the middle tier; more than 8 gives the cheat text.
        if (hp > 8)
        {
            textWin.text = textWinCheat;
        }
        else if (hp > 4)
        {
            textWin.text = textWinBig;
        }
        else
        {
            textWin.text = textWinLittle;
        }
    }

    public void ShowLosePanel()
    {
        panelLose.SetActive(true);
    }

    void ReStartGame()
    {
        panelLose.SetActive(false);
        panelWin.SetActive(false);
        // Panels are hidden before BlueCatMgr reactivates the cats, statues and player.
        BlueCatMgr.instance.ReStartGame();
    }

    void ShowOrHideMenuPanel()
    {
        panelMenu.SetActive(!panelMenu.activeSelf);
    }

    void OnSliderValueChangedLeft(float value)
    {
        // Slider values scale the panel uniformly, e.g. 0.5 halves it.
        panelLeft.localScale = Vector3.one * value;
    }

    void OnSliderValueChangedRight(float value)
    {
        panelRight.localScale = Vector3.one * value;
    }
}
