using System;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    /// <summary>
    /// Saves and loads GameData as XML in the file "AVSZ" of the storage container. The chosen
    /// storage device is kept between calls, so the selector is shown only when there is no device
    /// or it has been disconnected.
    /// </summary>
    public class SaveGame
    {
        public struct GameData
        {
            public SaveGameData[] highScores;
        }

        /// <summary>
        /// Each save or load run gives up after this many failed attempts in a row. With 3, the
        /// first two failures leave the caller's completion flag false so it tries again, and the
        /// third switches to the corrupt-data state.
        /// </summary>
        const int MAX_ERRORS = 3;

        Game1 game;
        StorageDevice storageDevice;
        /// <summary>
        /// Starts with three empty entries, so highScores is never null before the first load.
        /// </summary>
        public GameData gameData = new GameData()
        {
            highScores = new SaveGameData[]
            {
                new SaveGameData(), new SaveGameData(), new SaveGameData()
            }
        };
        bool errorCountStarted = false;
        int errorCount = 0;

        public SaveGame(Game1 game)
        {
            this.game = game;
        }

        /// <summary>
        /// Callback for the storage selector. AsyncState carries the request string passed to
        /// BeginShowStorageDeviceSelector, which decides between saving and loading. If the player
        /// cancels, the device is null, nothing runs, and no completion flag changes.
        /// </summary>
        private void FindStorageDevice(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            if (storageDevice != null)
            {
                if (result.AsyncState.Equals("saveRequest"))
                    doSave(storageDevice);
                else if (result.AsyncState.Equals("loadRequest"))
                    doLoad(storageDevice);
            }
        }

        public void Save()
        {
            try
            {
                // The selector cannot be opened while the guide is visible. In that case nothing
                // happens this call, and the caller has to call again.
                if (!Guide.IsVisible)
                {
                    // update your save data objects
                    gameData.highScores = game.HighScores;
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        // prompt the user to select a device
                        Guide.BeginShowStorageDeviceSelector(FindStorageDevice, "saveRequest");
                    }
                    else
                    {
                        doSave(storageDevice);
                    }
                }
                else
                {
                    // The guide is showing; nothing is saved this time.
                }
            }
            catch
            {
                // this is not a critical error!
                // just allow user to continue working
            }            
        }

        private void doSave(StorageDevice storageDevice)
        {
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                return;
            }

            // errorCount is reset only when a new run starts. The flag stays set across failed
            // attempts so retries keep counting, and it is cleared on success or when giving up.
            if (!errorCountStarted)
            { errorCount = 0; errorCountStarted = true; }

            try
            {
                // open up the user's storage container
                using StorageContainer container =
                    storageDevice.OpenContainer("Avatars VS Zombies Save Data");

                // generate a path to a file in their storage device
                //      (this file may or may not yet exist
                string filename = Path.Combine(container.Path, "AVSZ");

                // open the file. if there is no file there, then one will be created
                using FileStream stream = File.Open(filename, FileMode.Create);

                // create an XML serializer for our data
                XmlSerializer serializer =
                    new XmlSerializer(typeof(GameData));

                // Serialize the high scores
                serializer.Serialize(stream, gameData);

                // close the file
                stream.Close();

                // close the user's storage container
                container.Dispose();
                // Both end screens are marked done, because the shown code does not track which
                // one asked for the save.
                GameState_GameOver.GetInstance(game).SavingCompleted = true;
                GameState_Win.GetInstance(game).SavingCompleted = true;
                errorCountStarted = false;
            }
            catch
            {
                errorCount++;
                // While under the limit, false tells the end screens that the save has not
                // finished.
                if (errorCount < MAX_ERRORS)
                {
                    GameState_GameOver.GetInstance(game).SavingCompleted = false;
                    GameState_Win.GetInstance(game).SavingCompleted = false;
                }
                else
                {
                    // Completion is forced to true before switching state, so neither end screen
                    // is left waiting on a save that will never succeed.
                    GameState_GameOver.GetInstance(game).SavingCompleted = true;
                    GameState_Win.GetInstance(game).SavingCompleted = true;
                    game.ChangeGameState(GameState_Corrupt.GetInstance(game));
                    errorCountStarted = false;
                }
            }
        }

        public void Load()
        {
            try
            {
                if (!Guide.IsVisible)
                {
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        // prompt the user to select a device
                        Guide.BeginShowStorageDeviceSelector(FindStorageDevice, "loadRequest");
                    }
                    else
                    {
                        doLoad(storageDevice);
                    }
                }
                else
                {
                    // The guide is showing; nothing is loaded this time.
                }
            }
            catch
            {
                // this is not a critical error!
                // just allow user to continue working
            }
        }

        private void doLoad(StorageDevice storageDevice)
        {
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                return;
            }

            if (!errorCountStarted)
            { errorCount = 0; errorCountStarted = true; }

            try
            {
                // open up user's storage device
                using StorageContainer container =
                    storageDevice.OpenContainer("Avatars VS Zombies Save Data");

                // find the path of the saved game file
                string filename = Path.Combine(container.Path, "AVSZ");

                // check for existance of saved game
                if (File.Exists(filename))
                {
                    // open the file
                    using FileStream stream = File.Open(filename, FileMode.Open);

                    // create the xml serializer
                    XmlSerializer serializer =
                        new XmlSerializer(typeof(GameData));

                    // deserialize the high scores
                    gameData = (GameData)serializer.Deserialize(stream);

                    // close the file
                    stream.Close();
                }
                else
                {
                    // If there is no save file, a default table is seeded: three entries in
                    // descending score order (10000, 5000, 1000), each with four names.
                    gameData.highScores = new SaveGameData[] { new SaveGameData(), new SaveGameData(), new SaveGameData() };
                    gameData.highScores[0].PlayerNames = new string[] { "Ranger", "Rookie", "Scout", "Ace" };
                    gameData.highScores[0].Wave = 12;
                    gameData.highScores[0].Score = 10000;
                    gameData.highScores[1].PlayerNames = new string[] { "Plucky", "Prisoner 13", "Spaceman", "Pixel" };
                    gameData.highScores[1].Wave = 7;
                    gameData.highScores[1].Score = 5000;
                    gameData.highScores[2].PlayerNames = new string[] { "Santa", "Runner", "Shooter", "Killer" };
                    gameData.highScores[2].Wave = 3;
                    gameData.highScores[2].Score = 1000;
                }
                
                // close user's storage device
                container.Dispose();
                // The loaded or default table replaces the game's table before the press-start
                // screen is told that loading is done.
                game.HighScores = gameData.highScores;
                GameState_PressStart.GetInstance(game).LoadingCompleted = true;
                errorCountStarted = false;
            }
            catch
            {
                errorCount++;
                if (errorCount < MAX_ERRORS)
                {
                    // False makes the press-start screen call Load again after LOAD_TIME.
                    GameState_PressStart.GetInstance(game).LoadingCompleted = false;
                }
                else
                {
                    GameState_PressStart.GetInstance(game).LoadingCompleted = true;
                    game.ChangeGameState(GameState_Corrupt.GetInstance(game));
                    errorCountStarted = false;
                }
            }
        }
    }
}
