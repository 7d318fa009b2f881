/*
 * Uploads save bytes to one fixed Google Play Games saved-game slot and returns the signed-in
 * account id. Saving chains two asynchronous calls: it opens the slot, then commits the bytes
 * inside the open callback. The caller gets no result, and failures are only logged.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

namespace HDModel
{
    /// <summary>
    /// 구글 플레이 게임즈 클라우드 저장. 로그인한 계정의 저장 슬롯에 세이브 데이터를 올린다.
    /// </summary>
    public static class CloudSaveManager
    {
        const string SaveFileName = "SaveData";

        public static void SaveRequest(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;

            ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
            // The library settles a conflicting copy on its own here, keeping the copy with the
            // longest playtime.
            client.OpenWithAutomaticConflictResolution(SaveFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    Debug.Log("TelviNo CloudSave Open Failed : " + status);
                    return;
                }
                client.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), data, (result, saved) => Debug.Log("TelviNo CloudSave : " + result));
            });
        }

        // 클라우드 계정 id, 로그인 전이면 빈 문자열
        public static string GetAccessId()
        {
            return Social.localUser.authenticated ? Social.localUser.id : string.Empty;
        }
    }
}
