/*
 * Shows a fill bar over a held grid cell. ShowProgressBar resets the hold time. Each Update adds
 * frame time and fills the bar toward Settings.Data.HoldTime, following the cell's screen
 * position. For example, 0.5 seconds of a 2-second hold fills a quarter.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongTapView : MonoBehaviour
{
    [SerializeField] private Image progressBar;

    private Vector3 cellPosition;
    private float holdTime;

    public void ShowProgressBar(Vector3Int cellPos)
    {
        cellPosition = cellPos;
        holdTime = 0f;
        gameObject.SetActive(true);
        display();
    }

    public void HideProgressBar()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        holdTime += Time.deltaTime;
        display();
    }

    private void display()
    {
        progressBar.fillAmount = Mathf.Clamp01(holdTime / Settings.Data.HoldTime);
        transform.localPosition = UiModel.Instance.GetScreenPosition(cellPosition, true);
    }
}
