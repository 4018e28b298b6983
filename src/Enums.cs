/*
 * Defines the platforms, the chat, dialog and message kinds, and the callback types. The callbacks
 * are used by the info caches, ImageManager and ModuleDialogManager, each passing back the
 * caller's data object.
 */
using UnityEngine;

public enum EN_PLATFORM
{
    Platform_91,
    Platform_91_Test,
    Platform_UC,
    Platform_GFan,
    Platform_ND,
    Platform_PP,
    Platform_TenTV_QQ,
    Platform_AppStore_TW,
    Platform_AppStore_GJ,
    Platform_AppStore_CH,
    Platform_AppStore_EN
}

public enum ENChatType
{
    /// <summary>
    /// Compared with the first byte of a GC_CHAT_NTF body to route the message to the guild list.
    /// </summary>
    CHATTYPE_GUILD = 3
}

public enum ENModuleDialogType
{
    ModuleDlg_OK
}

public enum ENMessageType
{
    BATTLE_MSG,
    FRIEND_MSG,
    GIFT_MSG,
    MERCENARY_MSG,
    WANTED_MSG
}

public delegate void PlayerBaseInfoRecvDelegate(SPlayerBaseInfo info, object data);
public delegate void GuildBaseInfoRecvDelegate(SGuildDisplayInfo info, object data);
public delegate void MaterialLoadedDelegate(Material material, object data);
public delegate void ModuleDialogDelegate(object data);
