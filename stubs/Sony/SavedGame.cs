// Stand-in for the PS4 SDK's saved-game plugin (Sony.PS4.SavedGame): games are saved to memory and loaded back, the load reported by Main.Update.
using System;
using SonyPS4SavedGames;

namespace Sony.PS4.SavedGame.Messages
{
    public class PluginMessage
    {
        public readonly string type;
        public PluginMessage(string type) { this.type = type; }
    }
}

namespace Sony.PS4.SavedGame
{
    public static class SaveLoad
    {
        public struct SavedGameSlotParams
        {
            public int userId;
            public string titleId, dirName, fileName, title, newTitle;
            public int sizeKiB;
        }

        // What Exists answers for a slot that holds nothing.
        public const uint NotFound = 0x809F0008;

        public static event Action<Messages.PluginMessage> OnGameLoaded;

        static byte[] s_Pending, s_Loaded;

        public static bool IsBusy { get { return s_Pending != null; } }

        /// <summary>
        /// useDialogs is ignored, so no system save dialog appears, and saves stay in this
        /// process's memory and are gone when it exits, unlike console save data.
        /// </summary>
        public static bool SaveGame(byte[] data, SavedGameSlotParams slot, bool useDialogs)
        {
            if (IsBusy || data == null || data.Length > slot.sizeKiB * 1024) return false;
            Storage.slots[Storage.Key(slot)] = (byte[])data.Clone();
            return true;
        }

        public static bool LoadGame(SavedGameSlotParams slot, bool useDialogs)
        {
            byte[] data;
            if (IsBusy || !Storage.slots.TryGetValue(Storage.Key(slot), out data)) return false;
            s_Pending = (byte[])data.Clone();
            return true;
        }

        public static uint Exists(SavedGameSlotParams slot) { return Storage.slots.ContainsKey(Storage.Key(slot)) ? 0u : NotFound; }

        public static byte[] GetLoadedGame() { return s_Loaded; }

        internal static void Deliver()
        {
            if (s_Pending == null) return;
            s_Loaded = s_Pending;
            s_Pending = null;
            OnGameLoaded?.Invoke(new Messages.PluginMessage("GameLoaded"));
        }
    }

    public static class Main
    {
        public static void Initialise() { }
        public static void Update() { SaveLoad.Deliver(); }
    }
}

namespace SonyPS4SavedGames
{
    // The console's save-data storage, kept in memory for the run.
    internal static class Storage
    {
        public static readonly System.Collections.Generic.Dictionary<string, byte[]> slots = new System.Collections.Generic.Dictionary<string, byte[]>();

        public static string Key(Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams slot)
        {
            return slot.userId + "/" + slot.titleId + "/" + slot.dirName + "/" + slot.fileName;
        }
    }
}
