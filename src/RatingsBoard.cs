/*
 * Clickable world object that shows the score as stars and opens the ratings view on a tap.
 */
namespace MilkTea
{
    public class RatingsBoard : UnityEngine.MonoBehaviour
    {
        public StarObj starObj;
        private void Awake()
        {

        }
        public void UpdateRating()
        {
            starObj.SetStar(MonoSingleton<GameManager>.Instance.Statistics.score);
        }
        private void OnMouseUpAsButton()
        {
            // Opens only for a single touch updated within half a second that is not over a UI
            // element.
            if (UnityEngine.Input.touchCount == 1)
            {
                if (UnityEngine.Input.GetTouch(0).deltaTime < 0.5f && !GameManager.IsPointerOverUIObject())
                {
                    MonoSingleton<UIManager>.Instance.ShowView<UIRatings>();
                }
            }
        }
    }
}
