// Stand-in for Google Play Games saved games (cloud save service): keeps the signed-in player's saved files in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource { ReadCacheOrNetwork }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }
    public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    // Opening needs a signed-in player; each answer comes on the next frame. Files holds the committed data per file name.
    public class SavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
        }

        readonly ILocalUser m_user;
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public SavedGameClient(ILocalUser user) { m_user = user; }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and conflict strategy are ignored; for a signed-in player every open
            // succeeds, even for a file that was never saved.
            Engine.After(1, () =>
            {
                if (!m_user.authenticated) callback?.Invoke(SavedGameRequestStatus.AuthenticationError, null);
                else callback?.Invoke(SavedGameRequestStatus.Success, new Metadata { IsOpen = true, Filename = filename });
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Engine.After(1, () =>
            {
                if (metadata == null || !metadata.IsOpen || updatedBinaryData == null) { callback?.Invoke(SavedGameRequestStatus.BadInputError, metadata); return; }
                if (!m_user.authenticated) { callback?.Invoke(SavedGameRequestStatus.AuthenticationError, metadata); return; }
                // The metadata update is ignored, unlike the real service, which stores its
                // description and playtime; only a copy of the bytes is kept, in memory.
                Files[metadata.Filename] = (byte[])updatedBinaryData.Clone();
                callback?.Invoke(SavedGameRequestStatus.Success, new Metadata { IsOpen = false, Filename = metadata.Filename });
            });
        }
    }
}
