/*
 * Builds a feedback email and opens it in the device mail client through a mailto URL. Open fills
 * two index-aligned lists, category labels and their body templates, then loads the labels into
 * the dropdown. OpenMailer checks and rewrites the Gmail field, takes the template matching the
 * dropdown caption, and appends a device report. Open must run before OpenMailer, because only
 * Open fills the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FeedBackManager : MonoBehaviour
{
    const string MailAddressDfault = "support@feedback.example";
    /// <summary>
    /// PlayerPrefs key that stores the recipient address; the constant above is used when nothing
    /// has been saved.
    /// </summary>
    const string MailAddressKey = "ContactManager.MailAddressKey";
    const string NEW_LINE_STRING = "\n";
    const string CAUTION_STATEMENT_BAR = "---------";
    [SerializeField] GameObject mailObject = default;
    [SerializeField] Dropdown dropdown = default;
    [SerializeField] InputField gmailInputField = default;
    [SerializeField] Text defaultLabel = default;
    [SerializeField] Text errorLabel = default;
    Coroutine gmailErrorCoroutine = null;
    const string ExampleGmail = "etc@gmail.com";
    
    /// <summary>
    /// Reads and writes go through PlayerPrefs, so a value set once survives restarts.
    /// </summary>
    public static string MailAddress
    {
        get
        {
            return PlayerPrefs.GetString(MailAddressKey, MailAddressDfault);
        }
        set
        {
            PlayerPrefs.SetString(MailAddressKey, value);
        }
    }

    int nowSelectToggleIndex = 0;
    [SerializeField] Window window;
    [SerializeField] RectTransform frame;

    public void SetText()
    {
        if (defaultLabel != null)
        {
            defaultLabel.text = Localization.GetText("t121");
        }
        if (errorLabel != null)
        { 
            errorLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The lists are cleared before adding, so repeated opens keep three entries in each, and label
    /// i always pairs with description i.
    /// </summary>
    public void Open()
    {
        popUpList.Clear();
        popUpList.Add(Localization.GetText("t122"));
        popUpList.Add(Localization.GetText("t123"));
        popUpList.Add(Localization.GetText("t124"));

        descriptionList.Clear();
        descriptionList.Add(Localization.GetText("t366"));
        descriptionList.Add(Localization.GetText("t367"));
        descriptionList.Add(Localization.GetText("t368"));

        SetText();
        DropDownSet();
        window.openFlag = true;
    }

    /// <summary>
    /// Stopping the previous coroutine restarts the two-second window, so an older timer cannot
    /// hide the label early after a repeated error.
    /// </summary>
    void GmailError()
    {
        if (errorLabel != null)
        {
            errorLabel.gameObject.SetActive(true);
            if (gmailErrorCoroutine != null)
            {
                StopCoroutine(gmailErrorCoroutine);
            }
            gmailErrorCoroutine = StartCoroutine(GmailErrorTextDelete());
        }
    }

    IEnumerator GmailErrorTextDelete()
    {
        yield return new WaitForSeconds(2.0f);
        errorLabel.gameObject.SetActive(false);
    }

    public void OpenMailer()
    {
        // Rejects a missing field, empty text, or text still equal to the placeholder label.
        if (gmailInputField == null || defaultLabel == null || gmailInputField.text == defaultLabel.text || string.IsNullOrEmpty(gmailInputField.text))
        {
            GmailError();
            return;
        }

        int index = gmailInputField.text.IndexOf("@");
        if(index > 0)
        {
            // @より前があり
            gmailInputField.text = gmailInputField.text.Substring(0, index);
            gmailInputField.text += "@gmail.com";
        }
        else
        {
            if(index == 0)
            {
                GmailError();
                return;
            }
            gmailInputField.text += "@gmail.com";
        }

        string title = Application.productName;
        if(dropdown != null)
        {
            title += " 【" + dropdown.captionText.text + "】";
        }

        string modelName = SystemInfo.deviceModel;
        string caution = CAUTION_STATEMENT_BAR + Localization.GetText("t369") + "---------\n";
        string menu = string.Empty;

        // Finds the description whose label equals the current caption; with no match the body
        // starts empty.
        for (int i = 0, length = popUpList.Count; i < length; i++)
        {
            if (popUpList[i] == null)
            {
                continue;
            }
            if (popUpList[i] == dropdown.captionText.text)
            {
                menu = descriptionList[i];
                break;
            }
        }
        string body = menu;
        body += "\n\n" + caution + "\n";

        if (gmailInputField != null)
        {
            body += "Gmail    : " + gmailInputField.text + "\n";
        }
        if (!string.IsNullOrEmpty(SaveData.PublicId))
        {
            body += "ID       : " + SaveData.PublicId + "\n";
        } else
        {
            body += "ID       : null \n";
        }
        body += "Ver      : " + Application.version + "\n";
        body += "OS       : " + SystemInfo.operatingSystem + "\n";
        body += "Device   : " + modelName + "\n";
        body += "Language : " + Application.systemLanguage.ToString() + "\n";

        // Escaping keeps spaces, newlines, brackets and & in the text from breaking the mailto
        // query.
        body = Uri.EscapeDataString(body);
        title = Uri.EscapeDataString(title);

        Application.OpenURL("mailto:" + MailAddress + "?subject=" + title + "&body=" + body);
    }

    public void OnValueChangedDropDown(int result) { }
    public void OnValueChangedInputField(string result) { }
    public void OnValueChengeToggle(int index)
    {
        Debug.Log(index);
        nowSelectToggleIndex = index;
    }

    /// <summary>
    /// Needs an entry at dropDownIndex in popUpList, which Open provides for indexes 0 to 2.
    /// </summary>
    public void DropDownSet()
    {
        if (dropdown)
        {
            dropdown.options.Clear();
            for (int i = 0; i < popUpList.Count; i++)
            {
                dropdown.options.Add(new Dropdown.OptionData(popUpList[i]));
            }
            dropdown.value = dropDownIndex;
            dropdown.captionText.text = popUpList[dropdown.value];
        }
    }

    /// <summary>
    /// Set by DropDownChange and restored by DropDownSet, so reopening keeps the last chosen
    /// category.
    /// </summary>
    int dropDownIndex = 0;
    public void DropDownChange()
    {
        dropDownIndex = dropdown.value;
    }

    List<string> popUpList = new List<string>();
    List<string> descriptionList = new List<string>();
}
