/*
 * Instantiates the 00ModuleDialog prefab and fills its title and info through LanguageManager
 * string ids. For ModuleDlg_OK it hides the cancel button. Either button destroys the dialog
 * first, then calls its own callback with the shared data, if one was given.
 */
using UnityEngine;

// Shows the game's dialog (00ModuleDialog) with a title and a text; a button closes it and calls its callback.
public class ModuleDialogManager
{
    private static ModuleDialogManager instance;

    public static ModuleDialogManager Instance()
    {
        if (instance == null)
        {
            instance = new ModuleDialogManager();
        }
        return instance;
    }

    public void ShowModuleDialog(string titleId, string infoId, ENModuleDialogType type,
        ModuleDialogDelegate okCallback = null, ModuleDialogDelegate cancelCallback = null, object data = null)
    {
        GameObject dialog = Object.Instantiate(Resources.Load(Consts.UIPrefabPath + Consts.UI_00ModuleDialog)) as GameObject;
        SpriteLink link = dialog.GetComponent<SpriteLink>();
        LanguageManager.Instance().SetSpriteTextWithStringId(link.GetSpriteText("title"), titleId);
        LanguageManager.Instance().SetSpriteTextWithStringId(link.GetSpriteText("info"), infoId);
        UIButton cancelBtn = link.GetButton("cancelBtn");
        if (type == ENModuleDialogType.ModuleDlg_OK)
        {
            // Only hidden; the cancel delegate below is still attached to it.
            cancelBtn.gameObject.SetActiveRecursively(false);
        }
        // The closures capture this dialog and its callbacks, so several dialogs open at once each
        // close only themselves.
        link.GetButton("okBtn").SetValueChangedDelegate(delegate { Close(dialog, okCallback, data); });
        cancelBtn.SetValueChangedDelegate(delegate { Close(dialog, cancelCallback, data); });
    }

    private void Close(GameObject dialog, ModuleDialogDelegate callback, object data)
    {
        Object.Destroy(dialog);
        if (callback != null)
        {
            callback(data);
        }
    }
}
