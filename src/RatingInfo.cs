/*
 * Value type bundling an icon name, review text and integer rating score.
 */
namespace MilkTea
{
    public struct RatingInfo
    {
        public string icon;
        public string review;
        public int rating;

        public RatingInfo(string icon, string review, int rating)
        {
            this.icon = icon;
            this.review = review;
            this.rating = rating;
        }
    }
}
