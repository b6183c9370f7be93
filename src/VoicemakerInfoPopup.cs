/*
 * Pages through a fixed set of Text pages one at a time, starting from the first page each time
 * the popup opens.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class VoicemakerInfoPopup : MenuPanel
{
    public Text[] pages;
    public Text pageNumber;
    public Button previousButton;
    public Button nextButton;
    int currentPage;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        ShowPage(0);
    }

    public void ButtonPreviousPage()
    {
        ShowPage(currentPage - 1);
    }

    public void ButtonNextPage()
    {
        ShowPage(currentPage + 1);
    }

    /// <summary>
    /// Requests outside the range are ignored. The previous button hides on the first page and the
    /// next button on the last. The label is one-based, so index 1 of 3 shows "2/3".
    /// </summary>
    private void ShowPage(int page)
    {
        if (page < 0 || page >= pages.Length)
        {
            return;
        }
        currentPage = page;

        for (int i = 0; i < pages.Length; ++i)
        {
            pages[i].gameObject.SetActive(i == page);
        }

        previousButton.gameObject.SetActive(page != 0);
        nextButton.gameObject.SetActive(page != pages.Length - 1);

        pageNumber.text = $"{currentPage + 1}/{pages.Length}";
    }
}
