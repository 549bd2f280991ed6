/*
 * Supplies recovery cost, charge count and value as strings and ints, sends the confirmation, and
 * raises OnSendSuccess.
 */
using System;
using UnityEngine;

public interface IRecoverDialogRepository {

    event Action OnSendSuccess;

    string GetChargeCountStr();
    string GetChargeCountOverStr();
    int GetChargeCount();
    string GetRecoverValueStr();
    int GetRecoverValue();
    int GetCost();

    void SendOK();

    string GetNoCoinMsg();
    string GetNoChargeCountMsg();

    bool HasOpenVip();
}
