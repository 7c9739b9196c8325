/*
 * Holds the saved credit total, which starts at zero.
 */
namespace FlipCardPro
{
    public class SaveData
    {
        public int TotalCredits { get; set; }

        public SaveData()
        {

        }

    }
}
