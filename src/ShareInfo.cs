/*
 * Holds per-store links and a list of share entries, each with id, title and message; the
 * constructor starts that list empty.
 */
using System.Collections.Generic;

public class ShareInfo
{
	public string androidLink;
	public string iosLink;
	public string amazonLink;
	public List<ContentShare> contentShares;

	public ShareInfo ()
	{
		contentShares = new List<ShareInfo.ContentShare> ();
	}

	public class ContentShare
	{
		public string id;
		public string title;
		public string message;

		public ContentShare (string _id, string _title, string _message)
		{
			id = _id;
			title = _title;
			message = _message;
		}
	}
}
