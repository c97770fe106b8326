/*
 * Runs a three-step popup that registers a birth year and month: an input step, a verify step that
 * echoes the entry, and a finish step. Register validates the input and cross-fades to verify. Yes
 * posts the values to the RegisterBirth API, and No fades back to input. Clicks are locked during
 * each fade and request and unlocked at its end, where the step's buttons are re-prepared.
 * FinishHideAnimation passes result as an int to the callback given to Show, and result becomes
 * Registered only through Close on the finish step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Debug = DebugEx;
using Quarotor.Common.Network;
using System;

public class RegisterBirthdayPopup : BasePopup
{
    /// <summary>
    /// Lower year bound; the upper bound is the current year, read in CheckInputParam.
    /// </summary>
    private const int MinOfYear = 1900;
    private const int MinOfMonth = 1;
    private const int MaxOfMonth = 12;

    public enum PopResult
    {
        None,
        Registered,
    }

    [SerializeField]
    private Transform inputStepRoot;
    [SerializeField]
    private Transform verifyStepRoot;
    [SerializeField]
    private Transform finishStepRoot;

    /// <summary>
    /// Cached with inactive children included, so the fades also reach objects that are hidden when
    /// the cache is built.
    /// </summary>
    Image[] inputStepImages;
    Text[] inputStepLabels;

    Image[] verifyStepImages;
    Text[] verifyStepLabels;

    [SerializeField]
    private InputField inputYear;
    [SerializeField]
    private InputField inputMonth;

    [SerializeField]
    private UGUIMenuButton btnRegister;
    [SerializeField]
    private UGUIMenuButton btnCancel;

    [SerializeField]
    private UGUIMenuButton btnYes;
    [SerializeField]
    private UGUIMenuButton btnNo;

    [SerializeField]
    private UGUIMenuButton btnClose;

    [SerializeField]
    private Text lblInputError;
    [SerializeField]
    private Text lblErrorRegister;

    [SerializeField]
    private Text lblInputedBirthDate;

    /// <summary>
    /// Length in seconds of each cross-fade between steps.
    /// </summary>
    [SerializeField]
    private float switchStepTime = 0.3f;

    PopResult result = PopResult.None;


    #region Base override

    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();

        inputStepImages = inputStepRoot.GetComponentsInChildren<Image>(true); 
        inputStepLabels = inputStepRoot.GetComponentsInChildren<Text>(true);

        verifyStepImages = verifyStepRoot.GetComponentsInChildren<Image>(true);
        verifyStepLabels = verifyStepRoot.GetComponentsInChildren<Text>(true);

        // onClick is assigned, not added to, so each button keeps only this handler.
        btnRegister.onClick = OnClickRegister;
        btnCancel.onClick = OnClickCancel;

        btnYes.onClick = OnClickButtonYes;
        btnNo.onClick = OnClickButtonNo;
        btnClose.onClick = OnClickClose;
    }


    /// <summary>
    /// Each Show resets the popup to a blank, fully opaque input step and hides the verify and
    /// finish roots.
    /// </summary>
    public override void Show(PopupActCallBack callBack)
    {
        base.Show(callBack);

        lblInputError.text = string.Empty;
        lblErrorRegister.text = string.Empty;

        inputYear.text = string.Empty;
        inputMonth.text = string.Empty;
        inputStepRoot.gameObject.SetActive(true);

        SetInputStepComponentsAlpha(1f);

        btnRegister.Prepare();
        // With both fields empty, CheckInputParam returns false right away, so Register starts
        // disabled.
        btnRegister.IsEnable = CheckInputParam();
        btnCancel.Prepare();

        btnYes.Prepare();
        btnNo.Prepare();
        btnClose.Prepare();

        verifyStepRoot.gameObject.SetActive(false);
        finishStepRoot.gameObject.SetActive(false);
    }

    public override void FinishHideAnimation()
    {
        base.FinishHideAnimation();

        if (PopUpActCallBack != null)
        {
            PopUpActCallBack((int)result);
        }

        gameObject.SetActive(false);
    }

    #endregion


    #region ClickEvent

    private void OnClickRegister(ClickableObj sender)
    {
        // The input is checked again on click. On failure, Prepare resets the button so it can be
        // pressed again, and lblInputError shows the reason.
        if (CheckInputParam())
        {
            SwitchToVerifyStep();
        }
        else
        {
            (sender as UGUIMenuButton).Prepare();
        }
    }

    private void OnClickCancel(ClickableObj sender)
    {
        Hide();
    }


    private void OnClickButtonYes(ClickableObj sender)
    {
        StartRegister();
    }
    private void OnClickButtonNo(ClickableObj sender)
    {
        SwitchToInputStep();
    }

    private void OnClickClose(ClickableObj sender)
    {
        // This is the only place result becomes Registered. The finish step is reached only after
        // a successful request.
        result = PopResult.Registered;
        Hide();
    }
    
    #endregion

    #region LogicProcess

    /// <summary>
    /// Returns true when the year is between 1900 and the current year and the month is between 1
    /// and 12, and writes every failed rule's message to lblInputError. Text that does not parse
    /// becomes 0 and fails its range. Example: year "abc" and month "5" give 0 and 5, so only the
    /// year message appears. An empty field returns false before the label is touched.
    /// </summary>
    private bool CheckInputParam()
    {
        if (string.IsNullOrEmpty(inputMonth.text) || string.IsNullOrEmpty(inputYear.text))
        {
            return false;
        }

        //チェック処理
        string errMsg = string.Empty;
        bool error = false;

        int year = 0;
        int month = 0;

        int maxOfYear = DateTime.Today.Year;
        int.TryParse(inputYear.text, out year);
        int.TryParse(inputMonth.text, out month);

        if (year < MinOfYear || year > maxOfYear)
        {
            errMsg += string.Format("年は{0}～{1}の値を入力して下さい\n", MinOfYear, maxOfYear);
            error |= true;
        }
        if (month < MinOfMonth || month > MaxOfMonth)
        {
            errMsg += string.Format("月は{0}～{1}の値を入力して下さい\n", MinOfMonth, MaxOfMonth);
            error |= true;
        }
        // The trim drops the last newline so the label does not end with a blank line.
        lblInputError.text = errMsg.TrimEnd('\r', '\n');

        return error == false;
    }

    #endregion

    #region Animate Process to each Steps

    private void SwitchToVerifyStep()
    {
        // Echoes the text as typed, for example "05". The request later sends the parsed integer.
        lblInputedBirthDate.text = inputYear.text + "年" + inputMonth.text + "月";
        
        LockClick();
        StartCoroutine(SwitchToVerifyRoutine());
    }

    private IEnumerator SwitchToVerifyRoutine()
    {
        SetVerifyStepComponentsAlpha(0f);
        verifyStepRoot.gameObject.SetActive(true);

        float countTime = 0f;
        // Alpha rises linearly from 0 to 1 as countTime approaches switchStepTime. The incoming
        // step fades in while the outgoing one fades out by the same amount.
        while (countTime < switchStepTime)
        {
            countTime += Time.fixedDeltaTime;
            float nextAlpha = countTime / switchStepTime;
            float currentAlpha = 1f - nextAlpha;

            this.SetInputStepComponentsAlpha(currentAlpha);
            this.SetVerifyStepComponentsAlpha(nextAlpha);

            yield return null;
        }

        // The old root is hidden only after the fade. Clicks stay locked until here, so a fade
        // cannot be interrupted.
        inputStepRoot.gameObject.SetActive(false);

        UnlockClick();
        btnYes.Prepare();
        btnNo.Prepare();
    }

    private void SwitchToInputStep()
    {
        LockClick();
        StartCoroutine(SwitchToInputRoutine());
    }

    private IEnumerator SwitchToInputRoutine()
    {
        SetInputStepComponentsAlpha(0f);
        inputStepRoot.gameObject.SetActive(true);

        float countTime = 0f;
        while (countTime < switchStepTime)
        {
            countTime += Time.fixedDeltaTime;
            float nextAlpha = countTime / switchStepTime;
            float currentAlpha = 1f - nextAlpha;

            this.SetInputStepComponentsAlpha(nextAlpha);
            this.SetVerifyStepComponentsAlpha(currentAlpha);

            yield return null;
        }

        verifyStepRoot.gameObject.SetActive(false);

        UnlockClick();
        btnRegister.Prepare();
        btnCancel.Prepare();
    }

    #endregion

    #region Region Register Process

    private void StartRegister()
    {
        // to send
        {
            // Shows the loading panel and locks clicks before the request starts.
            loadPanel.ShowUp(0.1f);
            LockClick();
            StartCoroutine(WaitForRegister());
        }
    }

    // Time waits
    private IEnumerator WaitForRegister()
    {
        // send request
        RegisterBirthReqParam reqParam = new RegisterBirthReqParam();
        
        int year = 0;
        int month = 0;
        // Parsed again from the fields. CheckInputParam passed before the verify step appeared.
        int.TryParse(inputYear.text, out year);
        int.TryParse(inputMonth.text, out month);

        reqParam.year = year;
        reqParam.month = month;

        netManager.PostRequest(WWWDef.APIType.RegisterBirth, reqParam);

        while (netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }

        // Every branch runs before the loading panel hides. On SurverError, clicks are unlocked by
        // the fade back to input when it ends.
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                UnlockClick();
                // On Success the finish step replaces the verify step at once, with no fade.
                verifyStepRoot.gameObject.SetActive(false);
                finishStepRoot.gameObject.SetActive(true);
                break;

            case WWWDef.Result.SurverError:
                SwitchToInputStep();
                break;

            // On timeout the verify step stays and its buttons accept another press.
            case WWWDef.Result.TimeOut:
            default:
                UnlockClick();
                btnYes.Prepare();
                btnNo.Prepare();
                break;
        }
        
        loadPanel.Hide(0.1f);
    }

    #endregion

    #region Misc.

    private void SetInputStepComponentsAlpha(float alpha)
    {
        for (int i = 0; i < inputStepImages.Length; i++)
        {
            // Images named imgOverlay keep their alpha and are not faded with the step.
            if (inputStepImages[i].name == "imgOverlay") continue;
            inputStepImages[i].SetAlpha(alpha);
        }
        for (int i = 0; i < inputStepLabels.Length; i++)
        {
            inputStepLabels[i].SetAlpha(alpha);
        }
    }

    private void SetVerifyStepComponentsAlpha(float alpha)
    {
        for (int i = 0; i < verifyStepImages.Length; i++)
        {
            if (verifyStepImages[i].name == "imgOverlay") continue;
            verifyStepImages[i].SetAlpha(alpha);
        }
        for (int i = 0; i < verifyStepLabels.Length; i++)
        {
            verifyStepLabels[i].SetAlpha(alpha);
        }
    }

    #endregion

    private class RegisterBirthReqParam
    {
        public int year;
        public int month;
    }

    /// <summary>
    /// Decides again whether Register can be pressed, from the current field text.
    /// </summary>
    public void OnFinishEditBirthDay()
    {
        btnRegister.IsEnable = CheckInputParam();
        if (btnRegister.IsEnable && !string.IsNullOrEmpty(lblInputError.text))
        {
            lblInputError.text = string.Empty;
        }
    }
}
