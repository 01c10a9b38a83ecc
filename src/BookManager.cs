using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
	/// <summary>
	/// Shows the page of the open book.
	/// </summary>
	public class BookManager : OctopusManagerBase
	{
		public GameObject page;
		public Text pageText;

		public void OpenBook(int variation, Book book, string text)
		{
			pageText.text = text;
			page.SetActive(true);
		}

		public void CloseBook()
		{
			page.SetActive(false);
		}
	}
}
