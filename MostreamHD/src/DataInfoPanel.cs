/*
 * Shows live joint angles for both gloved hands as rows of Unity UI sliders and degree labels, and
 * switches between a capture view and this data view. OnEnter finds the DataInfoPage child and
 * hides it, resolves the left and right HandController, wires the two tab buttons, binds every
 * slider and label by child index, and saves the HeaderBar finger captions. Each frame, Update
 * relabels the UI in the language chosen by GloveShowLink.IsEng, then copies the controllers'
 * angle fields into the labels (UpdateTxt) and sliders (UpdateSlider). About once a second it
 * looks the hand controllers up again. OnEnter must run before the first Update, because Update
 * and its helpers read every field that OnEnter fills.
 */
using System;
using MostreamHD;
using MostreamHD.UI;
using UnityEngine;
using UnityEngine.UI;
using VelbeDor.Services;
using Random = System.Random;

/// <summary>
/// Most fields are bound once in OnEnter and rewritten every frame in Update. The per-finger fields
/// follow one naming pattern: the finger, L or R for the hand, and a suffix of 3, 2, 1, 11 or 12
/// for which reading of that finger they show.
/// </summary>
public class DataInfoPanel : BasePanel
{
    /// <summary>
    /// English finger captions, five per hand in thumb-to-pinky order, repeated for the second
    /// hand. Update copies entry i onto FingerDescription[i] when IsEng is 1, so the order must
    /// match the HeaderBar Text components.
    /// </summary>
    private readonly string[] FingerEngName = {
        "Thumb", "Index", "Middle", "Ring", "Pinky",
        "Thumb", "Index", "Middle", "Ring", "Pinky",
    };

    /// <summary>
    /// Japanese finger captions in the same ten-slot order as FingerEngName, applied when IsEng is
    /// 2.
    /// </summary>
    private readonly string[] FingerJPNName = {
        "親指", "人差し指", "中指", "薬指", "小指",
        "親指", "人差し指", "中指", "薬指", "小指",
    };

    /// <summary>
    /// Tab button that hides DataInfoPage. OnEnter adds its click listener and OnExit removes it.
    /// </summary>
    private Button BtnCapturePage;
    /// <summary>
    /// Tab button that shows DataInfoPage, unless CalibrationManager reports a status from 0 to 2.
    /// </summary>
    private Button BtnDataPage;
    /// <summary>
    /// Child panel that holds every slider and label. InitSliders and InitTexts search beneath it,
    /// so it has to be found first.
    /// </summary>
    private GameObject DataInfoPage;

    // 左右手名称
    private Text[] TextName;
    /// <summary>
    /// Seconds since the hand controllers were last looked up. Update keeps only the fraction below
    /// 1 after each lookup.
    /// </summary>
    private float Times;
    /// <summary>
    /// Hand root object from the HandView on the scene root. It is looked up again each time
    /// InitHand runs.
    /// </summary>
    private GameObject ActiveHand;
    /// <summary>
    /// Index 0 is the controller under Hand_L and index 1 the one under Hand_R. UpdateTxt and
    /// UpdateSlider read the left panels from [0] and the right panels from [1].
    /// </summary>
    private HandController[] handControllers;

    /// <summary>
    /// Ten caption labels under HeaderBar that Update rewrites every frame according to the
    /// language setting.
    /// </summary>
    private Text[] FingerDescription;

    //===================左手=======================
    private Slider AngelsThumbL3,
        AngelsThumbL2,
        AngelsThumbL1;

    /// <summary>
    /// Two sliders that show one signed reading. After UpdateSlider, the slider for the reading's
    /// sign holds its magnitude and the other holds 0.
    /// </summary>
    private Slider[] AngelsThumbL11;

    /// <summary>
    /// Second slider pair for the thumb. Only one of the two sliders gets a value for each hand.
    /// </summary>
    private Slider[] AngelsThumbL12;

    private Slider AngelsIndexL3,
        AngelsIndexL2,
        AngelsIndexL1;

    private Slider[] AngelsIndexL11;

    private Slider[] AngelsIndexL12;

    private Slider AngelsMiddleL3,
        AngelsMiddleL2,
        AngelsMiddleL1;

    private Slider[] AngelsMiddleL11;

    private Slider[] AngelsMiddleL12;

    private Slider AngelsRingL3,
        AngelsRingL2,
        AngelsRingL1;

    private Slider[] AngelsRingL11;

    private Slider[] AngelsRingL12;

    private Slider AngelsPinkyL3,
        AngelsPinkyL2,
        AngelsPinkyL1;

    private Slider[] AngelsPinkyL11;

    private Slider[] AngelsPinkyL12;

    ///-------------右手
    private Slider AngelsThumbR3,
        AngelsThumbR2,
        AngelsThumbR1;

    private Slider[] AngelsThumbR11;

    private Slider[] AngelsThumbR12;

    private Slider AngelsIndexR3,
        AngelsIndexR2,
        AngelsIndexR1;

    private Slider[] AngelsIndexR11;

    private Slider[] AngelsIndexR12;

    private Slider AngelsMiddleR3,
        AngelsMiddleR2,
        AngelsMiddleR1;

    private Slider[] AngelsMiddleR11;

    private Slider[] AngelsMiddleR12;

    private Slider AngelsRingR3,
        AngelsRingR2,
        AngelsRingR1;

    private Slider[] AngelsRingR11;

    private Slider[] AngelsRingR12;

    private Slider AngelsPinkyR3,
        AngelsPinkyR2,
        AngelsPinkyR1;

    private Slider[] AngelsPinkyR11;

    private Slider[] AngelsPinkyR12;


    //左---------------------------
    private Text TxtAngelsThumbL3,
        TxtAngelsThumbL2,
        TxtAngelsThumbL1,
        TxtAngelsThumbL11,
        TxtAngelsThumbL12;

    private Text TxtAngelsIndexL3, TxtAngelsIndexL2, TxtAngelsIndexL1, TxtAngelsIndexL11, TxtAngelsIndexL12;

    private Text TxtAngelsMiddleL3,
        TxtAngelsMiddleL2,
        TxtAngelsMiddleL1,
        TxtAngelsMiddleL11,
        TxtAngelsMiddleL12;

    private Text TxtAngelsRingL3, TxtAngelsRingL2, TxtAngelsRingL1, TxtAngelsRingL11, TxtAngelsRingL12;

    private Text TxtAngelsPinkyL3,
        TxtAngelsPinkyL2,
        TxtAngelsPinkyL1,
        TxtAngelsPinkyL11,
        TxtAngelsPinkyL12;

    //右--------------------
    private Text TxtAngelsThumbR3,
        TxtAngelsThumbR2,
        TxtAngelsThumbR1,
        TxtAngelsThumbR11,
        TxtAngelsThumbR12;

    private Text TxtAngelsIndexR3, TxtAngelsIndexR2, TxtAngelsIndexR1, TxtAngelsIndexR11, TxtAngelsIndexR12;

    private Text TxtAngelsMiddleR3,
        TxtAngelsMiddleR2,
        TxtAngelsMiddleR1,
        TxtAngelsMiddleR11,
        TxtAngelsMiddleR12;

    private Text TxtAngelsRingR3, TxtAngelsRingR2, TxtAngelsRingR1, TxtAngelsRingR11, TxtAngelsRingR12;

    private Text TxtAngelsPinkyR3,
        TxtAngelsPinkyR2,
        TxtAngelsPinkyR1,
        TxtAngelsPinkyR11,
        TxtAngelsPinkyR12;

    /// <summary>
    /// Captions read from HeaderBar in OnEnter. Update writes them back when IsEng is 0, so those
    /// labels return to their scene text after showing English or Japanese.
    /// </summary>
    private string[] OriginalFingerDescription = new string[10];

    /// <summary>
    /// Order matters here. DataInfoPage must be found before InitSliders, InitTexts and the
    /// HeaderBar lookup, which all search under it. Buttons get their listeners here and lose them
    /// in OnExit, so each entry adds one listener per button.
    /// </summary>
    public override void OnEnter()
    {
        DataInfoPage = transform.Find("DataInfoPage").gameObject;
        DataInfoPage.SetActive(false);
        // Starts the one-second lookup timer from zero, so the next controller lookup comes one
        // full second after entering.
        Times = 0;
        InitHand();
        InitButtons();
        InitSliders();
        InitTexts();
        // Needs at least 10 Text components under HeaderBar, or the loop below throws. Their order
        // must match the ten entries of FingerEngName and FingerJPNName. DataInfoPage was just
        // deactivated, so inactive children are included.
        FingerDescription = DataInfoPage.transform.Find("HeaderBar").GetComponentsInChildren<Text>(true);
        // Copies the first ten captions only. Any further Text under HeaderBar is never saved or
        // rewritten.
        for (var i = 0; i < 10; i++)
        {
            OriginalFingerDescription[i] = FingerDescription[i].text;
        }
    }

    /// <summary>
    /// Removes every listener on both tab buttons, including any added elsewhere. Without this,
    /// entering the panel again would add a second listener to each button.
    /// </summary>
    public override void OnExit()
    {
        BtnCapturePage.onClick.RemoveAllListeners();
        BtnDataPage.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Requires a HandView on transform.root whose HandObjs has children named Hand_L and Hand_R
    /// with a HandController under each. A missing name throws here, and this method also runs from
    /// Update once a second.
    /// </summary>
    private void InitHand()
    {
        ActiveHand = transform.root.GetComponent<HandView>().HandObjs;
        // The order fixes which hand is which. Element 0 feeds all of the L labels and sliders,
        // and element 1 feeds all of the R ones.
        handControllers = new[]
        {
            ActiveHand.transform.Find("Hand_L").GetComponentInChildren<HandController>(),
            ActiveHand.transform.Find("Hand_R").GetComponentInChildren<HandController>()
        };
    }

    private void InitButtons()
    {
        // Both buttons are direct children of this panel, not of DataInfoPage, so they stay
        // visible while the data page is hidden.
        BtnCapturePage = transform.Find("BtnCapturePage").GetComponent<Button>();
        BtnDataPage = transform.Find("BtnDataPage").GetComponent<Button>();
        BtnCapturePage.onClick.AddListener(ButtonToCapPage);
        BtnDataPage.onClick.AddListener(ButtonToDataPage);
    }

    /// <summary>
    /// Each finger row (DataThumbL, DataIndexR and so on) is expected to have at least 11 children
    /// in a fixed layout. Children 0, 2 and 4 are single sliders, 6–7 and 9–10 are slider pairs,
    /// and the odd slots between them hold labels (see InitTexts). Moving a child in the scene
    /// silently rebinds to the wrong widget or throws.
    /// </summary>
    private void InitSliders()
    {
        AngelsThumbL3 = DataInfoPage.transform.Find("DataThumbL").GetChild(0).GetComponent<Slider>();
        AngelsThumbL2 = DataInfoPage.transform.Find("DataThumbL").GetChild(2).GetComponent<Slider>();
        AngelsThumbL1 = DataInfoPage.transform.Find("DataThumbL").GetChild(4).GetComponent<Slider>();
        // Children 6 and 7 form the pair that UpdateSlider fills from one signed reading, one
        // slider per sign.
        AngelsThumbL11 = new[]
        {
            DataInfoPage.transform.Find("DataThumbL").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataThumbL").GetChild(7).GetComponent<Slider>()
        };
        // Children 9 and 10. Child 8 is skipped because it is the label for the pair above it.
        AngelsThumbL12 = new[]
        {
            DataInfoPage.transform.Find("DataThumbL").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataThumbL").GetChild(10).GetComponent<Slider>()
        };
        AngelsIndexL3 = DataInfoPage.transform.Find("DataIndexL").GetChild(0).GetComponent<Slider>();
        AngelsIndexL2 = DataInfoPage.transform.Find("DataIndexL").GetChild(2).GetComponent<Slider>();
        AngelsIndexL1 = DataInfoPage.transform.Find("DataIndexL").GetChild(4).GetComponent<Slider>();
        AngelsIndexL11 = new[]
        {
            DataInfoPage.transform.Find("DataIndexL").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataIndexL").GetChild(7).GetComponent<Slider>()
        };
        AngelsIndexL12 = new[]
        {
            DataInfoPage.transform.Find("DataIndexL").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataIndexL").GetChild(10).GetComponent<Slider>()
        };
        AngelsMiddleL3 = DataInfoPage.transform.Find("DataMiddleL").GetChild(0).GetComponent<Slider>();
        AngelsMiddleL2 = DataInfoPage.transform.Find("DataMiddleL").GetChild(2).GetComponent<Slider>();
        AngelsMiddleL1 = DataInfoPage.transform.Find("DataMiddleL").GetChild(4).GetComponent<Slider>();
        AngelsMiddleL11 = new[]
        {
            DataInfoPage.transform.Find("DataMiddleL").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataMiddleL").GetChild(7).GetComponent<Slider>()
        };
        AngelsMiddleL12 = new[]
        {
            DataInfoPage.transform.Find("DataMiddleL").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataMiddleL").GetChild(10).GetComponent<Slider>()
        };
        AngelsRingL3 = DataInfoPage.transform.Find("DataRingL").GetChild(0).GetComponent<Slider>();
        AngelsRingL2 = DataInfoPage.transform.Find("DataRingL").GetChild(2).GetComponent<Slider>();
        AngelsRingL1 = DataInfoPage.transform.Find("DataRingL").GetChild(4).GetComponent<Slider>();
        AngelsRingL11 = new[]
        {
            DataInfoPage.transform.Find("DataRingL").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataRingL").GetChild(7).GetComponent<Slider>()
        };
        AngelsRingL12 = new[]
        {
            DataInfoPage.transform.Find("DataRingL").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataRingL").GetChild(10).GetComponent<Slider>()
        };
        AngelsPinkyL3 = DataInfoPage.transform.Find("DataPinkyL").GetChild(0).GetComponent<Slider>();
        AngelsPinkyL2 = DataInfoPage.transform.Find("DataPinkyL").GetChild(2).GetComponent<Slider>();
        AngelsPinkyL1 = DataInfoPage.transform.Find("DataPinkyL").GetChild(4).GetComponent<Slider>();
        AngelsPinkyL11 = new[]
        {
            DataInfoPage.transform.Find("DataPinkyL").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataPinkyL").GetChild(7).GetComponent<Slider>()
        };
        AngelsPinkyL12 = new[]
        {
            DataInfoPage.transform.Find("DataPinkyL").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataPinkyL").GetChild(10).GetComponent<Slider>()
        };
        AngelsThumbR3 = DataInfoPage.transform.Find("DataThumbR").GetChild(0).GetComponent<Slider>();
        AngelsThumbR2 = DataInfoPage.transform.Find("DataThumbR").GetChild(2).GetComponent<Slider>();
        AngelsThumbR1 = DataInfoPage.transform.Find("DataThumbR").GetChild(4).GetComponent<Slider>();
        AngelsThumbR11 = new[]
        {
            DataInfoPage.transform.Find("DataThumbR").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataThumbR").GetChild(7).GetComponent<Slider>()
        };
        AngelsThumbR12 = new[]
        {
            DataInfoPage.transform.Find("DataThumbR").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataThumbR").GetChild(10).GetComponent<Slider>()
        };
        AngelsIndexR3 = DataInfoPage.transform.Find("DataIndexR").GetChild(0).GetComponent<Slider>();
        AngelsIndexR2 = DataInfoPage.transform.Find("DataIndexR").GetChild(2).GetComponent<Slider>();
        AngelsIndexR1 = DataInfoPage.transform.Find("DataIndexR").GetChild(4).GetComponent<Slider>();
        AngelsIndexR11 = new[]
        {
            DataInfoPage.transform.Find("DataIndexR").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataIndexR").GetChild(7).GetComponent<Slider>()
        };
        AngelsIndexR12 = new[]
        {
            DataInfoPage.transform.Find("DataIndexR").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataIndexR").GetChild(10).GetComponent<Slider>()
        };
        AngelsMiddleR3 = DataInfoPage.transform.Find("DataMiddleR").GetChild(0).GetComponent<Slider>();
        AngelsMiddleR2 = DataInfoPage.transform.Find("DataMiddleR").GetChild(2).GetComponent<Slider>();
        AngelsMiddleR1 = DataInfoPage.transform.Find("DataMiddleR").GetChild(4).GetComponent<Slider>();
        AngelsMiddleR11 = new[]
        {
            DataInfoPage.transform.Find("DataMiddleR").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataMiddleR").GetChild(7).GetComponent<Slider>()
        };
        AngelsMiddleR12 = new[]
        {
            DataInfoPage.transform.Find("DataMiddleR").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataMiddleR").GetChild(10).GetComponent<Slider>()
        };
        AngelsRingR3 = DataInfoPage.transform.Find("DataRingR").GetChild(0).GetComponent<Slider>();
        AngelsRingR2 = DataInfoPage.transform.Find("DataRingR").GetChild(2).GetComponent<Slider>();
        AngelsRingR1 = DataInfoPage.transform.Find("DataRingR").GetChild(4).GetComponent<Slider>();
        AngelsRingR11 = new[]
        {
            DataInfoPage.transform.Find("DataRingR").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataRingR").GetChild(7).GetComponent<Slider>()
        };
        AngelsRingR12 = new[]
        {
            DataInfoPage.transform.Find("DataRingR").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataRingR").GetChild(10).GetComponent<Slider>()
        };
        AngelsPinkyR3 = DataInfoPage.transform.Find("DataPinkyR").GetChild(0).GetComponent<Slider>();
        AngelsPinkyR2 = DataInfoPage.transform.Find("DataPinkyR").GetChild(2).GetComponent<Slider>();
        AngelsPinkyR1 = DataInfoPage.transform.Find("DataPinkyR").GetChild(4).GetComponent<Slider>();
        AngelsPinkyR11 = new[]
        {
            DataInfoPage.transform.Find("DataPinkyR").GetChild(6).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataPinkyR").GetChild(7).GetComponent<Slider>()
        };
        AngelsPinkyR12 = new[]
        {
            DataInfoPage.transform.Find("DataPinkyR").GetChild(9).GetComponent<Slider>(),
            DataInfoPage.transform.Find("DataPinkyR").GetChild(10).GetComponent<Slider>()
        };


        // The maxima are in the same degree units the controllers report. Unity's Slider clamps
        // value into its range, so a reading above maxValue shows a full bar while its label still
        // shows the whole number. For example, a thumb reading of 95 fills this 80-maximum bar,
        // and the label reads "95°".
        AngelsThumbL3.maxValue = 80;
        // With a maximum of 30, this thumb bar is already full at 30 degrees, while bars 3 and 1
        // need 80.
        AngelsThumbL2.maxValue = 30;
        AngelsThumbL1.maxValue = 80;
        // Both halves of a signed pair get the same maximum, so a reading of -20 and one of +20
        // fill their own bars to the same length.
        AngelsThumbL11[0].maxValue = 35;
        AngelsThumbL11[1].maxValue = 35;
        // Only the thumb sets both sliders of pair 12. The other fingers set [1] alone and leave
        // [0] at its scene value.
        AngelsThumbL12[0].maxValue = 80;
        AngelsThumbL12[1].maxValue = 80;
        //人差し指
        AngelsIndexL3.maxValue = 100;
        // The index, middle, ring and pinky rows use the same maxima (100, 100, 80, 35, 35, 0) on
        // both hands.
        AngelsIndexL2.maxValue = 100;
        AngelsIndexL1.maxValue = 80;
        AngelsIndexL11[0].maxValue = 35;
        AngelsIndexL11[1].maxValue = 35;
        // Pair 12 of this finger gets a maximum of 0 here, and UpdateSlider writes into the same
        // slider.
        AngelsIndexL12[1].maxValue = 0;
        //中指
        AngelsMiddleL3.maxValue = 100;
        AngelsMiddleL2.maxValue = 100;
        AngelsMiddleL1.maxValue = 80;
        AngelsMiddleL11[0].maxValue = 35;
        AngelsMiddleL11[1].maxValue = 35;
        AngelsMiddleL12[1].maxValue = 0;
        //薬指
        AngelsRingL3.maxValue = 100;
        AngelsRingL2.maxValue = 100;
        AngelsRingL1.maxValue = 80;
        AngelsRingL11[0].maxValue = 35;
        AngelsRingL11[1].maxValue = 35;
        AngelsRingL12[1].maxValue = 0;
        //小指
        AngelsPinkyL3.maxValue = 100;
        AngelsPinkyL2.maxValue = 100;
        AngelsPinkyL1.maxValue = 80;
        AngelsPinkyL11[0].maxValue = 35;
        AngelsPinkyL11[1].maxValue = 35;
        AngelsPinkyL12[1].maxValue = 0;

        //右手
        AngelsThumbR3.maxValue = 80;
        // The right-hand maxima mirror the left-hand ones value for value, so the two panels scale
        // the same way.
        AngelsThumbR2.maxValue = 30;
        AngelsThumbR1.maxValue = 80;
        AngelsThumbR11[0].maxValue = 35;
        AngelsThumbR11[1].maxValue = 35;
        AngelsThumbR12[0].maxValue = 80;
        AngelsThumbR12[1].maxValue = 80;
        //人差し指
        AngelsIndexR3.maxValue = 100;
        AngelsIndexR2.maxValue = 100;
        AngelsIndexR1.maxValue = 80;
        AngelsIndexR11[0].maxValue = 35;
        AngelsIndexR11[1].maxValue = 35;
        AngelsIndexR12[1].maxValue = 0;
        //中指
        AngelsMiddleR3.maxValue = 100;
        AngelsMiddleR2.maxValue = 100;
        AngelsMiddleR1.maxValue = 80;
        AngelsMiddleR11[0].maxValue = 35;
        AngelsMiddleR11[1].maxValue = 35;
        AngelsMiddleR12[1].maxValue = 0;
        //薬指
        AngelsRingR3.maxValue = 100;
        AngelsRingR2.maxValue = 100;
        AngelsRingR1.maxValue = 80;
        AngelsRingR11[0].maxValue = 35;
        AngelsRingR11[1].maxValue = 35;
        AngelsRingR12[1].maxValue = 0;
        //小指
        AngelsPinkyR3.maxValue = 100;
        AngelsPinkyR2.maxValue = 100;
        AngelsPinkyR1.maxValue = 80;
        AngelsPinkyR11[0].maxValue = 35;
        AngelsPinkyR11[1].maxValue = 35;
        AngelsPinkyR12[1].maxValue = 0;
    }

    /// <summary>
    /// Uses the same child layout as InitSliders. Children 1, 3 and 5 label sliders 0, 2 and 4,
    /// child 8 labels pair 6–7, and child 11 labels pair 9–10.
    /// </summary>
    private void InitTexts()
    {
        // EquipBar children 1 and 3 are the left and right hand titles that Update relabels by
        // language.
        TextName = new[]
        {
            DataInfoPage.transform.Find("EquipBar").GetChild(1).GetComponent<Text>(),
            DataInfoPage.transform.Find("EquipBar").GetChild(3).GetComponent<Text>(),
        };
        TxtAngelsThumbL3 = DataInfoPage.transform.Find("DataThumbL").GetChild(1).GetComponent<Text>();
        TxtAngelsThumbL2 = DataInfoPage.transform.Find("DataThumbL").GetChild(3).GetComponent<Text>();
        TxtAngelsThumbL1 = DataInfoPage.transform.Find("DataThumbL").GetChild(5).GetComponent<Text>();
        // Label for pair 6–7. UpdateTxt fills it with the signed value that the pair splits
        // between its two sliders.
        TxtAngelsThumbL11 = DataInfoPage.transform.Find("DataThumbL").GetChild(8).GetComponent<Text>();
        // Label for pair 9–10. On the middle and ring rows UpdateTxt sets it to "--" instead of a
        // number.
        TxtAngelsThumbL12 = DataInfoPage.transform.Find("DataThumbL").GetChild(11).GetComponent<Text>();
        TxtAngelsIndexL3 = DataInfoPage.transform.Find("DataIndexL").GetChild(1).GetComponent<Text>();
        TxtAngelsIndexL2 = DataInfoPage.transform.Find("DataIndexL").GetChild(3).GetComponent<Text>();
        TxtAngelsIndexL1 = DataInfoPage.transform.Find("DataIndexL").GetChild(5).GetComponent<Text>();
        TxtAngelsIndexL11 = DataInfoPage.transform.Find("DataIndexL").GetChild(8).GetComponent<Text>();
        TxtAngelsIndexL12 = DataInfoPage.transform.Find("DataIndexL").GetChild(11).GetComponent<Text>();
        TxtAngelsMiddleL3 = DataInfoPage.transform.Find("DataMiddleL").GetChild(1).GetComponent<Text>();
        TxtAngelsMiddleL2 = DataInfoPage.transform.Find("DataMiddleL").GetChild(3).GetComponent<Text>();
        TxtAngelsMiddleL1 = DataInfoPage.transform.Find("DataMiddleL").GetChild(5).GetComponent<Text>();
        TxtAngelsMiddleL11 = DataInfoPage.transform.Find("DataMiddleL").GetChild(8).GetComponent<Text>();
        TxtAngelsMiddleL12 = DataInfoPage.transform.Find("DataMiddleL").GetChild(11).GetComponent<Text>();
        TxtAngelsRingL3 = DataInfoPage.transform.Find("DataRingL").GetChild(1).GetComponent<Text>();
        TxtAngelsRingL2 = DataInfoPage.transform.Find("DataRingL").GetChild(3).GetComponent<Text>();
        TxtAngelsRingL1 = DataInfoPage.transform.Find("DataRingL").GetChild(5).GetComponent<Text>();
        TxtAngelsRingL11 = DataInfoPage.transform.Find("DataRingL").GetChild(8).GetComponent<Text>();
        TxtAngelsRingL12 = DataInfoPage.transform.Find("DataRingL").GetChild(11).GetComponent<Text>();
        TxtAngelsPinkyL3 = DataInfoPage.transform.Find("DataPinkyL").GetChild(1).GetComponent<Text>();
        TxtAngelsPinkyL2 = DataInfoPage.transform.Find("DataPinkyL").GetChild(3).GetComponent<Text>();
        TxtAngelsPinkyL1 = DataInfoPage.transform.Find("DataPinkyL").GetChild(5).GetComponent<Text>();
        TxtAngelsPinkyL11 = DataInfoPage.transform.Find("DataPinkyL").GetChild(8).GetComponent<Text>();
        TxtAngelsPinkyL12 = DataInfoPage.transform.Find("DataPinkyL").GetChild(11).GetComponent<Text>();
        TxtAngelsThumbR3 = DataInfoPage.transform.Find("DataThumbR").GetChild(1).GetComponent<Text>();
        TxtAngelsThumbR2 = DataInfoPage.transform.Find("DataThumbR").GetChild(3).GetComponent<Text>();
        TxtAngelsThumbR1 = DataInfoPage.transform.Find("DataThumbR").GetChild(5).GetComponent<Text>();
        TxtAngelsThumbR11 = DataInfoPage.transform.Find("DataThumbR").GetChild(8).GetComponent<Text>();
        TxtAngelsThumbR12 = DataInfoPage.transform.Find("DataThumbR").GetChild(11).GetComponent<Text>();
        TxtAngelsIndexR3 = DataInfoPage.transform.Find("DataIndexR").GetChild(1).GetComponent<Text>();
        TxtAngelsIndexR2 = DataInfoPage.transform.Find("DataIndexR").GetChild(3).GetComponent<Text>();
        TxtAngelsIndexR1 = DataInfoPage.transform.Find("DataIndexR").GetChild(5).GetComponent<Text>();
        TxtAngelsIndexR11 = DataInfoPage.transform.Find("DataIndexR").GetChild(8).GetComponent<Text>();
        TxtAngelsIndexR12 = DataInfoPage.transform.Find("DataIndexR").GetChild(11).GetComponent<Text>();
        TxtAngelsMiddleR3 = DataInfoPage.transform.Find("DataMiddleR").GetChild(1).GetComponent<Text>();
        TxtAngelsMiddleR2 = DataInfoPage.transform.Find("DataMiddleR").GetChild(3).GetComponent<Text>();
        TxtAngelsMiddleR1 = DataInfoPage.transform.Find("DataMiddleR").GetChild(5).GetComponent<Text>();
        TxtAngelsMiddleR11 = DataInfoPage.transform.Find("DataMiddleR").GetChild(8).GetComponent<Text>();
        TxtAngelsMiddleR12 = DataInfoPage.transform.Find("DataMiddleR").GetChild(11).GetComponent<Text>();
        TxtAngelsRingR3 = DataInfoPage.transform.Find("DataRingR").GetChild(1).GetComponent<Text>();
        TxtAngelsRingR2 = DataInfoPage.transform.Find("DataRingR").GetChild(3).GetComponent<Text>();
        TxtAngelsRingR1 = DataInfoPage.transform.Find("DataRingR").GetChild(5).GetComponent<Text>();
        TxtAngelsRingR11 = DataInfoPage.transform.Find("DataRingR").GetChild(8).GetComponent<Text>();
        TxtAngelsRingR12 = DataInfoPage.transform.Find("DataRingR").GetChild(11).GetComponent<Text>();
        TxtAngelsPinkyR3 = DataInfoPage.transform.Find("DataPinkyR").GetChild(1).GetComponent<Text>();
        TxtAngelsPinkyR2 = DataInfoPage.transform.Find("DataPinkyR").GetChild(3).GetComponent<Text>();
        TxtAngelsPinkyR1 = DataInfoPage.transform.Find("DataPinkyR").GetChild(5).GetComponent<Text>();
        TxtAngelsPinkyR11 = DataInfoPage.transform.Find("DataPinkyR").GetChild(8).GetComponent<Text>();
        TxtAngelsPinkyR12 = DataInfoPage.transform.Find("DataPinkyR").GetChild(11).GetComponent<Text>();
    }

    /// <summary>
    /// Public, so other code can return to the capture view as well as the button. Nothing else is
    /// hidden here; only DataInfoPage and the button tints change.
    /// </summary>
    public void ButtonToCapPage()
    {
        DataInfoPage.SetActive(false);
        // ColorBlock is a struct, so this is a copy. Editing it has no effect until it is assigned
        // back to a button.
        var colors = BtnCapturePage.colors;
        colors.normalColor = Color.white;
        BtnCapturePage.colors = colors;
        // The same copy, now with a gray normal color, replaces the data button's whole color
        // block. Its other state colors therefore become the capture button's too.
        colors.normalColor = Color.gray;
        BtnDataPage.colors = colors;
    }

    /// <summary>
    /// Opens the data view and swaps the tints so the data button is white and the capture button
    /// gray, the reverse of ButtonToCapPage.
    /// </summary>
    private void ButtonToDataPage()
    {
        // While GetCalibrationStatus returns 0, 1 or 2 the click does nothing: the page stays
        // hidden and both tints stay the same. Negative values and values above 2 let it through.
        if(SingleTon<CalibrationManager>.Instance.GetCalibrationStatus() >=0&& SingleTon<CalibrationManager>.Instance.GetCalibrationStatus() <= 2 )
            return;
        DataInfoPage.SetActive(true);
        // The capture button's color block is copied for both assignments, so after this click the
        // two buttons share every color except normalColor.
        var colors = BtnCapturePage.colors;
        colors.normalColor = Color.gray;
        BtnCapturePage.colors = colors;
        colors.normalColor = Color.white;
        BtnDataPage.colors = colors;
    }

    public void SetCurrentDevice(int DeviceNum)
    {
    }

    public override void OnPause()
    {
    }

    public override void OnResume()
    {
    }

    private void Start()
    {
    }

    /// <summary>
    /// Runs every frame. The order is labels first, then values, then the controller lookup, so a
    /// new lookup is used from the next frame on.
    /// </summary>
    void Update()
    {
        // Only 0, 1 and 2 are handled. Any other value leaves the last labels as they were, and
        // the angle updates below still run.
        switch (GloveShowLink.IsEng)
        {
            // IsEng 0 shows Chinese tab and hand titles and restores the HeaderBar captions saved
            // in OnEnter.
            case 0:
                BtnCapturePage.GetComponentInChildren<Text>().text = "捕捉";
                BtnDataPage.GetComponentInChildren<Text>().text = "数据";
                TextName[0].text = "左手";
                TextName[1].text = "右手";
                // Restores from OriginalFingerDescription rather than from a table, so the scene's
                // own captions come back.
                for (var i = 0; i < 10; i++)
                    FingerDescription[i].text = OriginalFingerDescription[i];
                break;
            // IsEng 1 shows the English titles and copies FingerEngName onto the captions.
            case 1:
                BtnCapturePage.GetComponentInChildren<Text>().text = "Hand";
                BtnDataPage.GetComponentInChildren<Text>().text = "Data";
                TextName[0].text = "Left Hand";
                TextName[1].text = "Right Hand";
                for (var i = 0; i < 10; i++)
                    FingerDescription[i].text = FingerEngName[i];
                break;
            // IsEng 2 shows the Japanese titles and copies FingerJPNName onto the captions.
            case 2:
                BtnCapturePage.GetComponentInChildren<Text>().text = "トラッキング";
                BtnDataPage.GetComponentInChildren<Text>().text = "データ";
                TextName[0].text = "左手";
                TextName[1].text = "右手";
                for (var i = 0; i < 10; i++)
                    FingerDescription[i].text = FingerJPNName[i];
                break;
        }

        // Both helpers index handControllers[0] and [1] directly, so a hand whose lookup found no
        // HandController makes them throw every frame.
        UpdateTxt();
        UpdateSlider();

        // Time.deltaTime adds up to about one lookup per second, whatever the frame rate.
        Times += Time.deltaTime;
        if (Times >= 1)
        {
            // Keeps the overshoot rather than resetting to 0, so the rhythm does not drift. For
            // example, 0.98 + 0.05 = 1.03 leaves Times at 0.03.
            Times %= 1;
            // Finds the hand controllers again, so a replaced HandObjs or controller is used
            // within about a second.
            InitHand();
        }
    }

    /// <summary>
    /// Writes each angle as a whole number plus "°". The float-to-int cast truncates toward zero
    /// and keeps the sign, so -37.8 shows as "-37°" and 37.8 as "37°". The sliders show magnitudes
    /// only, so the sign appears nowhere but these labels.
    /// </summary>
    private void UpdateTxt()
    {
        //左手
        TxtAngelsThumbL3.text = ((int)handControllers[0].conthumb3 + "°");
        // Left thumb label 2 reads conthumb2, and the slider above it reads the same field.
        TxtAngelsThumbL2.text = ((int)handControllers[0].conthumb2 + "°");
        TxtAngelsThumbL1.text = ((int)handControllers[0].conthumb1 + "°");
        // For the thumb, label 11 (pair 6–7) shows conthumb22, the same field UpdateSlider splits
        // across that pair.
        TxtAngelsThumbL11.text = ((int)handControllers[0].conthumb22 + "°");
        // Label 12 shows conthumb11 unscaled, while UpdateSlider quarters it for the bar. A
        // reading of 120 shows "120°" beside a bar at 30.
        TxtAngelsThumbL12.text = ((int)handControllers[0].conthumb11 + "°");
        TxtAngelsIndexL3.text = ((int)handControllers[0].conindex3 + "°");
        TxtAngelsIndexL2.text = ((int)handControllers[0].conindex2 + "°");
        TxtAngelsIndexL1.text = ((int)handControllers[0].conindex1 + "°");
        TxtAngelsIndexL11.text = ((int)handControllers[0].conindex11 + "°");
        TxtAngelsIndexL12.text = ((int)handControllers[0].conindex22 + "°");
        TxtAngelsMiddleL3.text = ((int)handControllers[0].conmiddle3 + "°");
        TxtAngelsMiddleL2.text = ((int)handControllers[0].conmiddle2 + "°");
        TxtAngelsMiddleL1.text = ((int)handControllers[0].conmiddle1 + "°");
        TxtAngelsMiddleL11.text = ((int)handControllers[0].conmiddle11 + "°");
        // The middle and ring rows have no reading for slot 12, so their labels are fixed text and
        // their sliders are set to 0.
        TxtAngelsMiddleL12.text = "--";
        TxtAngelsRingL3.text = ((int)handControllers[0].conring3 + "°");
        TxtAngelsRingL2.text = ((int)handControllers[0].conring2 + "°");
        TxtAngelsRingL1.text = ((int)handControllers[0].conring1 + "°");
        TxtAngelsRingL11.text = ((int)handControllers[0].conring11 + "°");
        // This is the same fixed "--" as on the middle row.
        TxtAngelsRingL12.text = "--";
        TxtAngelsPinkyL3.text = ((int)handControllers[0].conlittle3 + "°");
        TxtAngelsPinkyL2.text = ((int)handControllers[0].conlittle2 + "°");
        TxtAngelsPinkyL1.text = ((int)handControllers[0].conlittle1 + "°");
        TxtAngelsPinkyL11.text = ((int)handControllers[0].conlittle11 + "°");
        TxtAngelsPinkyL12.text = ((int)handControllers[0].conlittle22 + "°");
        //--------------------右手
        TxtAngelsThumbR3.text = ((int)handControllers[1].conthumb3 + "°");
        // The right-hand block mirrors the left one field for field, reading handControllers[1].
        TxtAngelsThumbR2.text = ((int)handControllers[1].conthumb2 + "°");
        TxtAngelsThumbR1.text = ((int)handControllers[1].conthumb1 + "°");
        TxtAngelsThumbR11.text = ((int)handControllers[1].conthumb22 + "°");
        TxtAngelsThumbR12.text = ((int)handControllers[1].conthumb11 + "°");
        TxtAngelsIndexR3.text = ((int)handControllers[1].conindex3 + "°");
        TxtAngelsIndexR2.text = ((int)handControllers[1].conindex2 + "°");
        TxtAngelsIndexR1.text = ((int)handControllers[1].conindex1 + "°");
        TxtAngelsIndexR11.text = ((int)handControllers[1].conindex11 + "°");
        TxtAngelsIndexR12.text = ((int)handControllers[1].conindex22 + "°");
        TxtAngelsMiddleR3.text = ((int)handControllers[1].conmiddle3 + "°");
        TxtAngelsMiddleR2.text = ((int)handControllers[1].conmiddle2 + "°");
        TxtAngelsMiddleR1.text = ((int)handControllers[1].conmiddle1 + "°");
        TxtAngelsMiddleR11.text = ((int)handControllers[1].conmiddle11 + "°");
        // These are the same fixed placeholders as on the left hand.
        TxtAngelsMiddleR12.text = "--";
        TxtAngelsRingR3.text = ((int)handControllers[1].conring3 + "°");
        TxtAngelsRingR2.text = ((int)handControllers[1].conring2 + "°");
        TxtAngelsRingR1.text = ((int)handControllers[1].conring1 + "°");
        TxtAngelsRingR11.text = ((int)handControllers[1].conring11 + "°");
        TxtAngelsRingR12.text = "--";
        TxtAngelsPinkyR3.text = ((int)handControllers[1].conlittle3 + "°");
        TxtAngelsPinkyR2.text = ((int)handControllers[1].conlittle2 + "°");
        TxtAngelsPinkyR1.text = ((int)handControllers[1].conlittle1 + "°");
        TxtAngelsPinkyR11.text = ((int)handControllers[1].conlittle11 + "°");
        TxtAngelsPinkyR12.text = ((int)handControllers[1].conlittle22 + "°");
    }

    /// <summary>
    /// Single sliders get the absolute value of their reading. Each signed pair puts the magnitude
    /// in one slider and 0 in the other, chosen by sign. Zero takes the "&lt;= 0" branch, and both
    /// sliders end at 0. Which pair index means negative differs between fingers and hands, as
    /// noted at each branch.
    /// </summary>
    private void UpdateSlider()
    {
        // Math.Abs drops the sign, so -40 and +40 show the same bar. Only the label tells them
        // apart.
        AngelsThumbL3.value = Math.Abs(handControllers[0].conthumb3);
        AngelsThumbL2.value = Math.Abs(handControllers[0].conthumb2);
        AngelsThumbL1.value = Math.Abs(handControllers[0].conthumb1);
        // For the left thumb, a reading <= 0 goes to [0] and a positive one to [1]. For example,
        // -12 gives [0]=12 and [1]=0.
        if (handControllers[0].conthumb22 <= 0)
        {
            AngelsThumbL11[0].value = Math.Abs(handControllers[0].conthumb22);
            AngelsThumbL11[1].value = 0;
        }
        else
        {
            AngelsThumbL11[1].value = Math.Abs(handControllers[0].conthumb22);
            AngelsThumbL11[0].value = 0;
        }

        // The left thumb fills only [1] of pair 12, with a quarter of the magnitude. For example,
        // conthumb11 = -200 gives 50, within that slider's maximum of 80.
        AngelsThumbL12[1].value = Math.Abs(handControllers[0].conthumb11) / 4;
        AngelsIndexL3.value = Math.Abs(handControllers[0].conindex3);
        AngelsIndexL2.value = Math.Abs(handControllers[0].conindex2);
        AngelsIndexL1.value = Math.Abs(handControllers[0].conindex1);
        // The left index uses the opposite order to the left thumb: a reading <= 0 goes to [1] and
        // a positive one to [0].
        if (handControllers[0].conindex11 <= 0)
        {
            AngelsIndexL11[1].value = Math.Abs(handControllers[0].conindex11);
            AngelsIndexL11[0].value = 0;
        }
        else
        {
            AngelsIndexL11[0].value = Math.Abs(handControllers[0].conindex11);
            AngelsIndexL11[1].value = 0;
        }

        // Pair 12 on the index row takes conindex22, the same field its label shows.
        AngelsIndexL12[1].value = Math.Abs(handControllers[0].conindex22);

        AngelsMiddleL3.value = Math.Abs(handControllers[0].conmiddle3);
        AngelsMiddleL2.value = Math.Abs(handControllers[0].conmiddle2);
        AngelsMiddleL1.value = Math.Abs(handControllers[0].conmiddle1);

        // The left middle finger uses the thumb's order: <= 0 goes to [0] and a positive reading
        // to [1].
        if (handControllers[0].conmiddle11 <= 0)
        {
            AngelsMiddleL11[0].value = Math.Abs(handControllers[0].conmiddle11);
            AngelsMiddleL11[1].value = 0;
        }
        else
        {
            AngelsMiddleL11[1].value = Math.Abs(handControllers[0].conmiddle11);
            AngelsMiddleL11[0].value = 0;
        }

        // Slot 12 of the middle row is held at 0 every frame, matching its "--" label.
        AngelsMiddleL12[1].value = 0;
        AngelsRingL3.value = Math.Abs(handControllers[0].conring3);
        AngelsRingL2.value = Math.Abs(handControllers[0].conring2);
        AngelsRingL1.value = Math.Abs(handControllers[0].conring1);
        if (handControllers[0].conring11 <= 0)
        {
            AngelsRingL11[0].value = Math.Abs(handControllers[0].conring11);
            AngelsRingL11[1].value = 0;
        }
        else
        {
            AngelsRingL11[1].value = Math.Abs(handControllers[0].conring11);
            AngelsRingL11[0].value = 0;
        }

        // The ring row also holds slot 12 at 0 every frame, matching its "--" label.
        AngelsRingL12[1].value = 0;
        AngelsPinkyL3.value = Math.Abs(handControllers[0].conlittle3);
        AngelsPinkyL2.value = Math.Abs(handControllers[0].conlittle2);
        AngelsPinkyL1.value = Math.Abs(handControllers[0].conlittle1);
        // The left pinky uses the same sign split as the left middle and ring fingers.
        if (handControllers[0].conlittle11 <= 0)
        {
            AngelsPinkyL11[0].value = Math.Abs(handControllers[0].conlittle11);
            AngelsPinkyL11[1].value = 0;
        }
        else
        {
            AngelsPinkyL11[1].value = Math.Abs(handControllers[0].conlittle11);
            AngelsPinkyL11[0].value = 0;
        }

        // Pinky pair 12 takes conlittle22, the same field its label shows.
        AngelsPinkyL12[1].value = Math.Abs(handControllers[0].conlittle22);

        //右手

        AngelsThumbR3.value = Math.Abs(handControllers[1].conthumb3);
        // The right hand reads handControllers[1] in the same row order as the left hand, but its
        // pairs place the signs differently, as noted at each branch.
        AngelsThumbR2.value = Math.Abs(handControllers[1].conthumb2);
        AngelsThumbR1.value = Math.Abs(handControllers[1].conthumb1);
        // For the right thumb, a reading <= 0 goes to [1] and a positive one to [0], which is the
        // reverse of the left thumb.
        if (handControllers[1].conthumb22 <= 0)
        {
            AngelsThumbR11[1].value = Math.Abs(handControllers[1].conthumb22);
            AngelsThumbR11[0].value = 0;
        }
        else
        {
            AngelsThumbR11[0].value = Math.Abs(handControllers[1].conthumb22);
            AngelsThumbR11[1].value = 0;
        }

        // The right thumb fills [0] of pair 12 (the left thumb fills [1]) with the same
        // divide-by-4 scaling.
        AngelsThumbR12[0].value = Math.Abs(handControllers[1].conthumb11) / 4;
        AngelsIndexR3.value = Math.Abs(handControllers[1].conindex3);
        AngelsIndexR2.value = Math.Abs(handControllers[1].conindex2);
        AngelsIndexR1.value = Math.Abs(handControllers[1].conindex1);
        AngelsIndexR11[1].value = Math.Abs(handControllers[1].conindex11);
        // After this branch, a right index reading <= 0 is in [0] and a positive one in [1], the
        // reverse of the left index. For example, +8 gives [1]=8 and [0]=0.
        if (handControllers[1].conindex11 <= 0)
        {
            AngelsIndexR11[0].value = Math.Abs(handControllers[1].conindex11);
            AngelsIndexR11[1].value = 0;
        }
        else
        {
            AngelsIndexR11[1].value = Math.Abs(handControllers[1].conindex11);
            AngelsIndexR11[0].value = 0;
        }

        // This uses the same field and slot as the left index pair 12.
        AngelsIndexR12[1].value = Math.Abs(handControllers[1].conindex22);

        AngelsMiddleR3.value = Math.Abs(handControllers[1].conmiddle3);
        AngelsMiddleR2.value = Math.Abs(handControllers[1].conmiddle2);
        AngelsMiddleR1.value = Math.Abs(handControllers[1].conmiddle1);
        // The right middle finger puts <= 0 in [1] and positive readings in [0].
        if (handControllers[1].conmiddle11 <= 0)
        {
            AngelsMiddleR11[1].value = Math.Abs(handControllers[1].conmiddle11);
            AngelsMiddleR11[0].value = 0;
        }
        else
        {
            AngelsMiddleR11[0].value = Math.Abs(handControllers[1].conmiddle11);
            AngelsMiddleR11[1].value = 0;
        }

        // Slot 12 of the right middle row is held at 0 every frame.
        AngelsMiddleR12[1].value = 0;
        AngelsRingR3.value = Math.Abs(handControllers[1].conring3);
        AngelsRingR2.value = Math.Abs(handControllers[1].conring2);
        AngelsRingR1.value = Math.Abs(handControllers[1].conring1);
        // The right ring finger puts <= 0 in [1] and positive readings in [0], like the right
        // middle finger.
        if (handControllers[1].conring11 <= 0)
        {
            AngelsRingR11[1].value = Math.Abs(handControllers[1].conring11);
            AngelsRingR11[0].value = 0;
        }
        else
        {
            AngelsRingR11[0].value = Math.Abs(handControllers[1].conring11);
            AngelsRingR11[1].value = 0;
        }

        // Slot 12 of the right ring row is held at 0 every frame.
        AngelsRingR12[1].value = 0;
        AngelsPinkyR3.value = Math.Abs(handControllers[1].conlittle3);
        AngelsPinkyR2.value = Math.Abs(handControllers[1].conlittle2);
        AngelsPinkyR1.value = Math.Abs(handControllers[1].conlittle1);
        // The right pinky puts <= 0 in [1] and positive readings in [0], like the other right-hand
        // fingers after the thumb.
        if (handControllers[1].conlittle11 <= 0)
        {
            AngelsPinkyR11[1].value = Math.Abs(handControllers[1].conlittle11);
            AngelsPinkyR11[0].value = 0;
        }
        else
        {
            AngelsPinkyR11[0].value = Math.Abs(handControllers[1].conlittle11);
            AngelsPinkyR11[1].value = 0;
        }

        // This is the last write each frame. Nothing here stores state, so the next frame
        // recomputes every slider from the controllers.
        AngelsPinkyR12[1].value = Math.Abs(handControllers[1].conlittle22);
    }
}
