/*
 * Collects log messages grouped by MessageLogType, dropping duplicates within each type. It also
 * keeps one diagnostic string, the one reported with the highest level so far. Clear resets both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneLia.Components.Utilities;

namespace BelneLia.Hydraulics.PropertyUtilities
{
    public class MessageLogger : IMessageLog
    {
        /// <summary>
        /// AddDiagnostic takes a plain int, so these values compare numerically with other levels,
        /// e.g. High (200) outranks Medium (100).
        /// </summary>
        public enum StatusLevel { Low = 50, Medium = 100, High = 200, Severe = 500 };

        private Dictionary<MessageLogType, List<string>> mMessages;
        private string mStatus;
        /// <summary>
        /// Starts at -1 so that the first diagnostic at the default level 0 is recorded.
        /// </summary>
        private int mHighestLevel;

        public MessageLogger()
        {
            mMessages = new Dictionary<MessageLogType, List<string>>();

            mStatus = null;
            mHighestLevel = -1;
        }

        /// <summary>
        /// Duplicates are found with List.Contains, an exact, case-sensitive match. The same text
        /// under two different types is stored twice.
        /// </summary>
        public void Add(MessageLogType messageType, string message)
        {
            // First time through, need to add list to collection
            if (!mMessages.ContainsKey(messageType))
                mMessages.Add(messageType, new List<string>());

            // Only add message if it is unique
            if (!mMessages[messageType].Contains(message))
                mMessages[messageType].Add(message);
        }

        public void Begin(string title)
        {
        }

        public void Clear()
        {
            mMessages.Clear();

            mStatus = null;
            mHighestLevel = -1;
        }

        public void End()
        {
        }

        public int GetCount()
        {
            int n = 0;

            foreach (List<string> list in mMessages.Values)
                n += list.Count;

            return n;
        }

        public int GetCount(MessageLogType type)
        {
            // The dictionary indexer throws KeyNotFoundException for a type never added, including
            // after Clear.
            return mMessages[type].Count;
        }

        public string[] GetMessages()
        {
            List<string> messages = new List<string>();

            foreach (List<string> list in mMessages.Values)
                foreach (string message in list)
                    messages.Add(message);

            return messages.ToArray();
        }

        public string[] GetMessages(MessageLogType type)
        {
            return mMessages[type].ToArray();
        }

        public void AddDiagnostic(string str, int level = 0)
        {
            // Only a strictly higher level replaces the status. Example: levels 100 then 100 keep
            // the first message, and a later 200 replaces it.
            if (level > mHighestLevel)
            {
                mHighestLevel = level;
                mStatus = str;
            }
        }

        public string GetDiagnostic()
        {
            return mStatus;
        }

        public int GetDiagnosticLevel()
        {
            return mHighestLevel;
        }
    }
}
