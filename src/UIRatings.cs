/*
 * Lists customer ratings from CustomerManager, plus the shop's star score. Each rating row is a
 * clone of a hidden template. Rows are reused by index across openings, and a new clone is made
 * only when there are more ratings than rows.
 */
using System.Collections.Generic;
using System.Linq;
using MilkTea;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIRatings : View
    {
        /// <summary>
        /// Wraps one row clone and caches its Icon, Review and Rating children, which are found by
        /// those names.
        /// </summary>
        private class RatingObject
        {
            private Image _icon;
            private TextMeshProUGUI _review;
            private Image _rating;

            public RatingObject(GameObject gameObject)
            {
                gameObject.SetActive(true);
                // Each new row moves to the top of its parent.
                gameObject.transform.SetAsFirstSibling();
                _icon = gameObject.transform.Find("Icon").GetComponent<Image>();
                _review = gameObject.transform.Find("Review").GetComponent<TextMeshProUGUI>();
                _rating = gameObject.transform.Find("Rating").GetComponent<Image>();
            }

            public void Set(RatingInfo ratingInfo)
            {
                _review.text = ratingInfo.review;
                _icon.sprite = Assets.GetSprite(ratingInfo.icon);
                // A rating of 1 shows Good; any other value shows Bad.
                _rating.sprite = Assets.GetSprite(ratingInfo.rating == 1 ? "Good" : "Bad");
            }
        }

        [SerializeField] private Button _closeButton;
        [SerializeField] private GameObject _ratingTemplate;
        [SerializeField] private TextMeshProUGUI _shopRating;
        [SerializeField] private StarObj _star;

        /// <summary>
        /// 50 is only the starting capacity; the list grows as needed.
        /// </summary>
        private List<RatingObject> _ratingObjects = new List<RatingObject>(50);

        protected override void OnInit()
        {
            _closeButton.onClick.AddListener(Close);
            _ratingTemplate.SetActive(false);
        }

        protected override void OnShow()
        {
            UpdateRatings();
        }

        public void UpdateRatings()
        {
            var ratingInfos = MonoSingleton<CustomerManager>.Instance.GetRatings();
            for (int i = 0; i < ratingInfos.Count; i++)
            {
                // The pool grows only when needed; ratingInfos[i] fills row i.
                if (i >= _ratingObjects.Count)
                {
                    _ratingObjects.Add(new RatingObject(Instantiate(_ratingTemplate, _ratingTemplate.transform.parent)));
                }

                var ratingInfo = ratingInfos[i];
                _ratingObjects[i].Set(ratingInfo);
            }
            _star.SetStar(GameManager.Instance.Statistics.score);
        }
    }
}
