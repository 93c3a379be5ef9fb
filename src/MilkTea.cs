/*
制作后的奶茶
*/
namespace MilkTea
{
    /// <summary>
    /// Holds one finished tea: its commodity id, a quality score, whether it was handmade, and an
    /// optional flavor triple.
    /// </summary>
    public class MilkTea
    {
        public int id;
        public int quality;
        public bool handmake;
        public float[] flavor;
        public MilkTea(int id, int quality, bool handmake, float[] flavor=null)
        {
            this.id = id;
            this.quality = quality;
            this.handmake = handmake;
            if(flavor!=null)
            {
                // The first three values are copied into a new array, so a shorter input array
                // throws; a null input leaves flavor null.
                this.flavor = new float[3];
                for (int i = 0; i < this.flavor.Length; i++)
                {
                    this.flavor[i] = flavor[i];
                }
            }
        }
    }
}
