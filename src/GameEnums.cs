// The game's own enums. Where an int cast, an array index, an Animator value or a room property
// reads a value by number, the order below is the one the callers expect.

// Inspector tabs ([Tab] argument).
public enum TabEnum
{
    First,
    Second,
    Third,
    Four,
    Five
}

public enum CharacterManagerTab
{
    Defaults,
    Characters,
    Temp,
    GamePlay
}

// Cast from 0..4 (WeaponHolder, UpgradeManager, GamePlayer, CharacterSystem, MenuManager).
public enum attachmentType
{
    GRIP,
    SCOPE,
    EXTENDEDMAG,
    COMPENSATOR,
    STOCK
}

// Cast from and to 0..4 (MP_CharacterSystem, MP_MenuManager, MP_NetworkPlayer's property ints).
public enum MP_attachmentType
{
    Grip,
    Scope,
    ExtendedMag,
    Compensator,
    Stock
}

public enum HitType
{
    HEAD,
    BODY,
    LEG
}

// 0..3 go to the Animator as "Rand" for a body hit reaction; UNKNOWN picks one at random.
public enum HitDir
{
    FRONT,
    BACK,
    LEFT,
    RIGHT,
    UNKNOWN
}

public enum MP_HitType
{
    HEAD,
    BODY,
    LeftLeg,
    LeftShin,
    RightLeg,
    RightShin
}

public enum ZombieClass
{
    Walker,
    Jogger,
    Runner,
    Sprinter
}

public enum enemyAudioType
{
    Idle,
    Walk,
    Run,
    Sprint,
    Attack,
    Dead
}

public enum grenadeType
{
    Regular,
    Sound
}

// Gun.typeOfWeapon: an inspector field no code reads.
public enum WeaponType
{
}

// WeaponUpgrade.upragde: an inspector field no code reads.
public enum weaponUpgradeType
{
}

// The room property "GameMode" holds these ints.
public enum GameMode
{
    TDM = 0,
    FFA = 1,
    Coop = 2
}

// MP_MenuManager.ChangeWindow(string) compares these names.
public enum menuType
{
    Main_Menu,
    Username_Menu,
    CreatingUser,
    Loading,
    Net_Connecting,
    Net_MainMenu,
    Net_ServerList,
    Net_CreateServer,
    Net_friends,
    Net_GameChoice,
    GoldIAP,
    GemIAP
}

// GameRoomHelper.ChangeWindow(string) compares these names.
public enum GameMenuType
{
    JoinFaction_TDM,
    JoinFaction_Other,
    GamePlay,
    GameOver_FFA
}

public enum GamePlayMenuType
{
    GamePlay,
    AlwaysOpen,
    TDM_ScoreBoard,
    FFA_ScoreBoard,
    KilledMenu,
    PauseMenu,
    FriendRequest,
    Friends
}

// The scenes GameSceneManager's table names.
public enum SceneType
{
    MainMenu,
    MP_MainMenu,
    Loading
}

public enum UIName
{
    characterName,
    PrimaryWeapon,
    SecondaryWeapon
}

// MenuManagerUI: MenuAnimator opens the character view for 0 and a weapon view otherwise.
public enum UI_TYPE
{
    CHARACTER_MENU = 0,
    WEAPON_MENU,
    PRIMARY_WEAPON_MENU,
    SECONDARY_WEAPON_MENU,
    SWITCH_PRIMARY,
    SWITCH_SECONDARY
}

// Index into the weapon name labels and CharacterManager's selected weapons.
public enum WeaponName
{
    primaryWeaponName = 0,
    secondaryWeaponName = 1
}

// SelectionManager.getCurrentCharacter: 0 the character, n the weapon slot n - 1.
public enum CharacterType
{
    Character = 0,
    primaryWeapon,
    secondaryWeapon
}

// SelectionManager.OpenPanel index.
public enum PanelOpenType
{
    gold
}

// MenuManagerUI.ShowRewardedAd(int) from the buttons.
public enum RewardType
{
    doubeGiftGold,
    giftCharacter,
    gold,
    gem
}
