/*
 * Shows a yes/no dialog for an incentive entry. Start hands DefaultSet to
 * Incentive.SetDefaultIncentive; when DefaultSet runs and Judge returns true, the dialog texts are
 * filled from the selected IncentiveDto.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public class IncentiveManager2 : IncentiveController
{
    [SerializeField] GameObject incentiveDialog;
    [SerializeField] Text titleText;
    [SerializeField] Text messageText;
    [SerializeField] Text yesButtonText;
    [SerializeField] Text noButtonText;

    void Start()
    {
        Incentive.SetDefaultIncentive(DefaultSet, null);
    }


    void DefaultSet(IncentiveJson ij)
    {
        if(Judge ())
        {
            ShowDilog(this);
        }
    }

    void ShowDilog(IncentiveController ic)
    {
        IncentiveDto Dto = ic.IncentiveDto;

        this.titleText.text = Dto.title;
        this.messageText.text = Dto.message;

        this.yesButtonText.text = Dto.textOk;
        this.noButtonText.text = Dto.textNg;

        incentiveDialog.gameObject.SetActive(true);
    }

    public void Yes()
    {
        // Last runs before OpenUrl while IncentiveDto is still the entry Judge chose.
        Last();
        OpenUrl();
        incentiveDialog.gameObject.SetActive(false);
    }

    public void No()
    {
        incentiveDialog.gameObject.SetActive(false);
    }
}
