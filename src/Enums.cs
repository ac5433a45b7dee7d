/// <summary>
/// The UI layers, bottom first: each window names its own layer, and PCanvasMgr stacks them in
/// this order.
/// </summary>
public enum EUIlayer
{
    /// <summary>
    /// Also the value mCurEnableLayer returns when no window covers the scene, though PCanvasMgr
    /// still makes it a child like every other layer.
    /// </summary>
    Hide,
    BackGround,
    BottomMost,
    Logo,
    EUIL_Loading,
    LAYER_INGAME,
    BaseLayer,
    /// <summary>
    /// AddUI without a layer parents the object here.
    /// </summary>
    UI,
    UI_Layer_0,
    /// <summary>
    /// Layers from here up are the ones mCurEnableLayer checks, so inserting a value before this
    /// one changes what counts as covering the scene.
    /// </summary>
    Layer0,
    Normal,
    Layer_One,
    Middle,
    Second,
    Third,
    ScrollView,
    DataLayer,
    UIWindowLayer,
    SecUIWindowLayer,
    ELayer_2,
    ExHigh,
    System,
    SystemLayer,
    LAYER_LITTLE_LEVEL,
    Layer100,
    t100,
    Layer200,
    PopUpWindow,
    UnityGUILayer,
    UILayerTop,
    eUILayerMessage,
    EUIlayer_LoginTopUI,
    tipLayer,
    Timer,
    Top,
    TopLayer,
    SuperLayer,
    LAYER_MAX_LEVEL,
}

public enum EUIType
{
    None,
    UI_Loding,
    MainUI,
    /// <summary>
    /// UI_Main shares MainUI's value, so the two compare equal and one switch cannot have a case
    /// for both.
    /// </summary>
    UI_Main = MainUI,
    Window,
    Chat,
    Normal,
    FirstWindow,
    Box,
    UIOneUI,
    SecondLayer,
    DynamicAdd,
    UI_HomeBattle,
    Contact,
    Terminal,
    PlayerInfo,
    PopBack,
    OtherPlayerInfoPanel,
    OtherInfoPanel,
    RankPanel,
    UITRADEWINDOW_UI,
    UI_NETTHIP,
}

public enum EBUTTON_STATE
{
    NORMAL,
    SELECT,
}
