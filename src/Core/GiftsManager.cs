using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Picks the daily gift and hands it out: coins go to the stored total, a skin re-skins the
    /// platforms and is kept for later launches.
    /// </summary>
    public class GiftsManager : MonoBehaviour
    {
        [SerializeField] private List<GiftData> gifts = new List<GiftData>();
        [SerializeField] private List<SkinData> skins = new List<SkinData>();
        [SerializeField] private PlatformManager platformManager;

        private void Awake()
        {
            // PlatformManager skins the platforms it spawns in its Start, so the stored skin is
            // handed over before that.
            platformManager.CurrentSkinData = skins[GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.CurrentSkin)];
        }

        public bool TryGetRandomGift(out GiftData giftData)
        {
            giftData = gifts.Count > 0 ? gifts[Random.Range(0, gifts.Count)] : null;
            return giftData != null;
        }

        public void GiveCoins(int count)
        {
            GameEventsSystem<GameDataKeys, int>.Instance.Raise(GameDataKeys.CoinAdded, count);
        }

        /// <summary>
        /// Picks a skin other than the current one, stores it and applies it to every platform.
        /// </summary>
        public void GiveFreeSkin()
        {
            var current = GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.CurrentSkin);
            var skinIndex = (current + Random.Range(1, skins.Count)) % skins.Count;
            GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.CurrentSkin, skinIndex);
            platformManager.CurrentSkinData = skins[skinIndex];
            foreach (var platform in platformManager.GetPlatforms())
            {
                platform.UpdateSkin(skins[skinIndex].MeshData.meshesInfo);
            }
        }
    }
}
