/*
 * Saves progress, loads it back and deletes it through the game's own storage calls on a bare
 * Game1. XDG_DATA_HOME points at a fresh folder, so the save file lands at a known path under it,
 * and the device picked by Select_StorageContainer is used for every check.
 */
using System;
using System.IO;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    public class StorageTests
    {
        [Fact]
        public void Progress_saved_at_a_level_start_loads_back_and_can_be_deleted()
        {
            string dir = InTempFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            var game = Bare();
            // The user id is part of the file name, which gives Blaster_savegame_Guest.sav.
            Set(game, "G_Storage_XBL_UserID", "Guest");
            Call(game, "Select_StorageContainer");
            var device = Get<Microsoft.Xna.Framework.Storage.StorageDevice>(game, "G_Storage_Selected_Device");
            Assert.NotNull(device);
            Assert.False((bool)Call(game, "Do_Check_If_A_LoadGame_Available", device));

            Set(game, "G_GameLevel", 4);
            Set(game, "Player_Lives", 3);
            Set(game, "Player_Score", 1200);
            Call(game, "Storage_Save_SaveGameData");
            Assert.True(File.Exists(Path.Combine(dir, "SavedGames", "Blaster", "Blaster_savegame_Guest.sav")));
            Assert.True((bool)Call(game, "Do_Check_If_A_LoadGame_Available", device));

            // The fields are changed before loading, so the values asserted afterwards can only
            // have come from the file.
            Set(game, "G_GameLevel", 1);
            Set(game, "Player_Lives", 6);
            Set(game, "Player_Score", 0);
            Call(game, "Storage_Load_SaveGameData");
            Assert.Equal(4, Get<int>(game, "G_GameLevel"));
            Assert.Equal(3, Get<int>(game, "Player_Lives"));
            Assert.Equal(1200, Get<int>(game, "Player_Score"));

            // After the delete, no save must be found on the same device.
            Call(game, "DoDelete", device);
            Assert.False((bool)Call(game, "Do_Check_If_A_LoadGame_Available", device));
        }
    }
}
