/*
 * Fills the required UIPopupList with the names of the language assets that Localization.instance
 * lists and selects the current language. After that, every popup change is written back as the
 * current language.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Start ()
    {
        mList = GetComponent<UIPopupList>();

        if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
        {
            mList.items.Clear();

            for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
            {
                TextAsset ta = Localization.instance.languages[i];
                // Null language entries are skipped, so the popup may hold fewer items than there
                // are languages.
                if (ta != null) mList.items.Add(ta.name);
            }
            mList.value = Localization.instance.currentLanguage;
        }
        EventDelegate.Add(mList.onChange, OnChange);
    }

    void OnChange ()
    {
        if (Localization.instance != null)
        {
            Localization.instance.currentLanguage = UIPopupList.current.value;
        }
    }
}
