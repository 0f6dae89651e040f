// Stand-in for the PS4 SDK's network plugin (Sony.NP): user state, availability and title user/title small storage (TUS/TSS), answering for a user who is not signed in.
using System;
using Sony.NP.Messages;
using Sony.PS4.SonyNP;

namespace Sony.NP.Messages
{
    public class PluginMessage
    {
        public readonly string type;
        public PluginMessage(string type) { this.type = type; }
    }
}

namespace Sony.NP
{
    public enum ErrorCode { NP_OK, NP_ERR_NOT_SIGNED_IN }

    public class ResultCode
    {
        public string className;
        public ErrorCode lastError;
        public int lastErrorSCE;
    }

    public static class User
    {
        public static bool IsSignedIn { get { return UnityEngine.PS4.Device.signedIn; } }
    }

    public static class ArmaGallant
    {
        public static int CheckAvailability() { return Service.CheckAvailability(); }
    }

    // Storage on the network: every request is refused while nobody is signed in, and the refusal arrives as OnTusTssError.
    public static class TusTss
    {
        public class TusVariable
        {
            public int slot;
            public long value;
            public TusVariable(int slot, long value) { this.slot = slot; this.value = value; }
        }

        public class TusRetrievedVariable
        {
            public bool hasData;
            public long variable;
            public byte[] ownerNpID, lastChangeAuthorNpID;
            public long lastChangedDate;
        }

        public static event Action<PluginMessage> OnTusDataSet, OnTusDataRecieved, OnTusVariablesSet, OnTusVariablesModified,
            OnTusVariablesRecieved, OnTssDataRecieved, OnTssNoData, OnTusTssError;

        static ErrorCode s_LastError;

        public static bool IsTusBusy() { return false; }
        public static bool IsTssBusy() { return false; }

        public static ErrorCode SetTusData(int slot, byte[] data) { return Refuse(); }
        public static ErrorCode RequestTusData(int slot) { return Refuse(); }
        public static ErrorCode SetTusVariables(TusVariable[] variables) { return Refuse(); }
        public static ErrorCode RequestTusVariables(int[] slots) { return Refuse(); }
        public static ErrorCode SetTusVariablesForVirtualUser(string onlineId, TusVariable[] variables) { return Refuse(); }
        public static ErrorCode RequestTusVariablesForVirtualUser(string onlineId, int[] slots) { return Refuse(); }
        public static ErrorCode ModifyTusVariablesForVirtualUser(string onlineId, TusVariable[] variables) { return Refuse(); }
        public static ErrorCode RequestTssData() { return Refuse(); }

        // Nothing is ever received, so the results are empty.
        public static byte[] GetTusData() { return new byte[0]; }
        public static TusRetrievedVariable[] GetTusVariables() { return new TusRetrievedVariable[0]; }
        public static byte[] GetTssData() { return new byte[0]; }

        public static void GetLastError(ref ResultCode result)
        {
            if (result == null) result = new ResultCode();
            result.className = "TusTss";
            result.lastError = s_LastError;
            result.lastErrorSCE = s_LastError == ErrorCode.NP_OK ? 0 : Service.NotSignedIn;
        }

        /// <summary>
        /// Refuse does not read Device.signedIn, so every Set, Request and Modify call fails with
        /// NP_ERR_NOT_SIGNED_IN and raises OnTusTssError before it returns. The SDK instead sends a
        /// signed-in user's request and answers it later through these events, so in this stub no
        /// received, set or no-data event ever fires.
        /// </summary>
        static ErrorCode Refuse()
        {
            s_LastError = ErrorCode.NP_ERR_NOT_SIGNED_IN;
            OnTusTssError?.Invoke(new PluginMessage("TusTssError"));
            return s_LastError;
        }
    }
}
