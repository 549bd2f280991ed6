/*
 * Sends claim, claim-all and delete mail requests, each with an Action callback.
 */
using System;

public interface IMailBoxRepository {

    void SendClainMail(string mailID, Action act);
    void SendClainAll(Action act);
    void SendDeleteMail(string mailID, Action act);

}
