/*
 * Demo component that drives Takeover from inspector fields. Start creates a User and a Takeover.
 * It then registers the user when no generated id is stored yet, or logs in otherwise. Each public
 * method sends one Takeover request using the serialized name, password, data or new values, and
 * only logs the outcome.
 */
using UnityEngine;
using JALNEDOR;

public class TakeoverSample : MonoBehaviour
{
    [SerializeField]
    private string _name;
    [SerializeField]
    private string _password;
    [SerializeField]
    private string _data;
    [SerializeField]
    private string _newName;
    [SerializeField]
    private string _newPassword;

    private JALNEDOR.User _user = null;
    private JALNEDOR.Takeover _takeover = null;
    private void Start()
    {
        _user = new User();
        // Creating the Takeover starts its uid check right here, before register or login is
        // issued. The four handlers below only log which case happened.
        _takeover = new Takeover(NoUid, UidExists, UidMismatch, TakeoverFailure);

        // An empty GenerateId is treated as a device with no user yet, so Register runs instead of
        // Login.
        if (string.IsNullOrEmpty(_user.GenerateId))
        {
            _user.Register(RegisterAndLoginSuccess);
        }
        else { _user.Login(RegisterAndLoginSuccess); }
    }

    private void RegisterAndLoginSuccess(UserJson json)
    {
        Debug.Log("RegisterAndLoginSuccess");
    }
    private void TakeoverFailure()
    {
        Debug.Log("TakeoverFailure");
    }
    private void NoUid()
    {
        Debug.Log("NoUid");
    }
    private void UidExists(TakeoverJson json)
    {
        Debug.Log("UidExists");
    }
    private void UidMismatch(TakeoverJson json)
    {
        Debug.Log("UidMismatch");
    }

    public void DataExists()
    {
        // Only reports whether a uid is stored locally. No server request is made.
        Debug.Log(!string.IsNullOrEmpty(_takeover.Uid));
    }

    public void CheckName()
    {
        _takeover.CheckName(_name, CheckNameSuccess, CheckNameFailure);
    }
    private void CheckNameSuccess(bool judge)
    {
        Debug.Log("CheckNameSuccess : " + judge);
    }
    private void CheckNameFailure()
    {
        Debug.Log("CheckNameFailure");
    }

    public void CheckPassword()
    {
        _takeover.CheckPassword(_password, CheckPasswordSuccess, CheckPasswordFailure);
    }
    private void CheckPasswordSuccess(bool judge)
    {
        Debug.Log("CheckPasswordSuccess : " + judge);
    }
    private void CheckPasswordFailure()
    {
        Debug.Log("CheckPasswordFailure");
    }

    public void InsertData()
    {
        // No exists callback is passed, so a taken name reaches InsertDataFailure only, after
        // Takeover logs an error.
        _takeover.InsertData(_user.GenerateId, _name, _password, _data, InsertDataSuccess, InsertDataFailure);
    }
    private void InsertDataSuccess(TakeoverJson json)
    {
        Debug.Log("InsertDataSuccess : " + json.takeover.uid);
    }
    private void InsertDataFailure()
    {
        Debug.Log("InsertDataFailure");
    }

    public void LoadData()
    {
        _takeover.LoadData(LoadDataSuccess, LoadDataFailure);
    }
    private void LoadDataSuccess(TakeoverJson json)
    {
        // This handler reads json.takeover directly. It runs only after Takeover has filtered out
        // uid mismatches, which go to UidMismatch instead.
        Debug.Log("LoadDataSuccess : " + json.takeover.uid);
    }
    private void LoadDataFailure()
    {
        Debug.Log("LoadDataFailure");
    }

    public void UpdateData()
    {
        _takeover.UpdateData(_data, UpdateDataSuccess, UpdateDataFailure);
    }
    private void UpdateDataSuccess(TakeoverJson json)
    {
        Debug.Log("UpdateDataSuccess : " + json.takeover.uid);
    }
    private void UpdateDataFailure()
    {
        Debug.Log("UpdateDataFailure");
    }

    public void UpdateName()
    {
        // _password is the current password. On success, Takeover saves the returned name locally
        // before calling UpdateNameSuccess.
        _takeover.UpdateName(_password, _newName, UpdateNameSuccess, UpdateNameFailure);
    }
    private void UpdateNameSuccess(TakeoverJson json)
    {
        Debug.Log("UpdateNameSuccess : " + json.takeover.name);
    }
    private void UpdateNameFailure()
    {
        Debug.Log("UpdateNameFailure");
    }

    public void UpdatePassword()
    {
        _takeover.UpdatePassword(_password, _newPassword, UpdatePasswordSuccess, UpdatePasswordFailure);
    }
    private void UpdatePasswordSuccess(TakeoverJson json)
    {
        Debug.Log("UpdatePasswordSuccess");
    }
    private void UpdatePasswordFailure()
    {
        Debug.Log("UpdatePasswordFailure");
    }

    public void TransferData()
    {
        // On success, Takeover replaces the stored uid and name with those of the record found by
        // name and password.
        _takeover.TransferData(_user.GenerateId, _name, _password, TransferDataSuccess, TransferDataFailure);
    }
    private void TransferDataSuccess(TakeoverJson json)
    {
        Debug.Log("TransferDataSuccess : " + json.takeover.uid);
    }
    private void TransferDataFailure()
    {
        Debug.Log("TransferDataFailure");
    }
}
