/*
 * Enums for audio zones, mixer groups, impact materials, music start modes and UI sounds. Each one
 * takes implicit values counting up from 0.
 */
namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
    /// <summary>
    /// This and MUSIC_ZONE list the same members in the same order (none 0, Menu 1, City 2, Offroad
    /// 3, Airport 4), so a cast between them keeps the zone.
    /// </summary>
    public enum AMBIENT_ZONE
    {
        none,
        Menu,
        City,
        Offroad,
        Airport
    }

    public enum AudioGroup
    {
        MASTER,
        MUSIC,
        FX,
        CAR_FX,
        GAMEPLAY_FX,
        GUI
    }

    public enum CRASHABLE_SOUND_TYPE
    {
        None,
        Glass,
        MetalGlassPlastic,
        PlasticWood,
        StreetLamp,
        WoodPlanks,
        WoodBox,
        RewardBox
    }

    /// <summary>
    /// playMusicMenu through playMusicAirport share the zone numbers 1 to 4, and playMusicStart at
    /// 5 has no matching zone.
    /// </summary>
    public enum InitiliazeMethod
    {
        none,
        playMusicMenu,
        playMusicCity,
        playMusicOffroad,
        playMusicAirport,
        playMusicStart
    }

    public enum MUSIC_ZONE
    {
        none,
        Menu,
        City,
        Offroad,
        Airport
    }

    /// <summary>
    /// It has no none member, so default(UI_SOUND_TYPE) is snd_UI_topbar_settings.
    /// </summary>
    public enum UI_SOUND_TYPE
    {
        snd_UI_topbar_settings,
        snd_UI_topbar_rewards,
        snd_UI_topbar_button_sc,
        snd_UI_topbar_button_hc,
        snd_UI_topbar_back_button,
        snd_UI_leftbar_bundle_button,
        snd_UI_forwards,
        snd_AP_get_reward,
        snd_UI_select_car,
        snd_UI_scroll,
        snd_UI_button_custom,
        snd_UI_button_paint,
        snd_UI_button_rims,
        snd_UI_button_windows,
        snd_UI_zone_city,
        snd_UI_zone_offroad,
        snd_UI_zone_airport,
        snd_AP_toast,
        snd_HUD_pause,
        snd_ambient_garage,
        snd_UI_button_free_roam,
        snd_UI_button_gacha,
        snd_UI_button_claim,
        snd_UI_video_reward,
        snd_UI_box_to_claim,
        snd_UI_card_appearing
    }
}
