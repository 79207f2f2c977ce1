// The store products. GamePluginManager.StoreProductBundleIdentifier indexes its bundle-id array by
// these values, so they follow that array: full_version, play_park, clinic, photo_booth, spa,
// all_items, remove_ads.
public enum GameStoreProductId
{
    Unlock_All = 0,
    SceneLimitation_Feed = 1,
    SceneLimitation_Hospital = 2,
    SceneLimitation_Photo = 3,
    SceneLimitation_Shower = 4,
    Dresses = 5,
    RemoveAds = 6,
}
