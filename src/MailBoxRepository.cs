/*
 * A server-backed IMailBoxRepository. Each Send method calls the matching ServerProxy mail request
 * and runs the continuation only when the result is SUCCESS and the continuation is not null.
 * GetMailInfoData returns a new empty list.
 */
using System;
using System.Collections.Generic;

public class MailBoxRepository : IMailBoxRepository
{
	public List<MailInfo> GetMailInfoData()
	{
		List<MailInfo> mailInfos = new List<MailInfo>();
		return mailInfos;
	}

	public void SendClainMail(string mailID, Action act)
	{
		ServerProxy.mailClaim(mailID, (result) => {
			if (result == Result.SUCCESS && act != null)
				act();
		});
	}

	public void SendDeleteMail(string mailID, Action act)
	{
		ServerProxy.mailDelete(mailID, (result) => {
			if (result == Result.SUCCESS && act != null)
				act();
		});
	}
		
	public void SendClainAll(Action act)
	{
		ServerProxy.mailClaimAll((result) => {
			if (result == Result.SUCCESS && act != null)
				act();
		});
	}

}
