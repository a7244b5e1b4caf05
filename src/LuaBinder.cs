/*
 * Bind registers each wrapped class in the listed order, one class table per Register call.
 */
using LuaInterface;

/// <summary>
/// Registers every wrapped C# class with the Lua state.
/// </summary>
public static class LuaBinder
{
    /// <summary>
    /// With the LuaState in this project, call this after Start: each RegFunction wraps its
    /// function through a trampoline that Start creates.
    /// </summary>
    public static void Bind(LuaState L)
    {
        ARDatasetWrap.Register(L);
        ARModelAnimationControllerWrap.Register(L);
        ARVideoComponentWrap.Register(L);
        AsyncAudioDownloadWrap.Register(L);
        AsyncImageDownloadWrap.Register(L);
        AsyncVideoDownloadWrap.Register(L);
        AudioComponentWrap.Register(L);
        ComponentHitWrap.Register(L);
        CoordinateConversionWrap.Register(L);
        DragComponentWrap.Register(L);
        LatLngWrap.Register(L);
        LuaHelperWrap.Register(L);
        ObjectColliderHitWrap.Register(L);
        ResLoader_ILoadAssetWrap.Register(L);
        ScrollItemViewWrap.Register(L);
        TextureAtlasWrap.Register(L);
        UIComponentWrap.Register(L);
        UIScrollViewWrap.Register(L);
    }
}
