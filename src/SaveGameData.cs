/*
 * Holds saved progress: four player names, a wave number and a score.
 */
namespace Avatar_3D_Adventure
{
    public class SaveGameData
    {
        public string[] PlayerNames = { "", "", "", "" };
        public int Wave = 0;
        public int Score = 0;

        public SaveGameData()
        {
        }
    }
}
