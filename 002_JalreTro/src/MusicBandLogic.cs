/*
 * A registry of music players, keyed by the string form of each player's hash code. It decides
 * which characters dance by keeping a per-floor list of the players' 2D positions. Every register
 * or unregister rebuilds that list and refreshes each in-game character's action animation. A
 * newly registered player is synced to the playback time of the others with the same music type.
 * When a player unregisters, its playback time is saved for its type, so the next player of that
 * type can resume from that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicBandLogic : RegisterManagerModuleBase<MusicBandAudioClass> {
    /// <summary>
    /// This maps a floor number from CameraFloorer to the x,y positions of the music players on
    /// that floor.
    /// </summary>
    protected Dictionary<int, List<Vector2>> m_PositionsMap = new Dictionary<int, List<Vector2>>();

    [SerializeField]
    protected float m_MinDistanceForDance;

    /// <summary>
    /// The last playback time of each music type, saved when a player of that type unregisters.
    /// </summary>
    protected Dictionary<InstrumentMusicType, float> m_MusicTime = new Dictionary<InstrumentMusicType, float>();

    public bool Register(MusicBandAudioClass d, InstrumentMusicType musicType) {
        if (base.Register(d.GetHashCode().ToString(), d)) {
            RebuildPositionsMap();
            RefreshDancing();
            SyncAudio(musicType, d);
            return true;
        }
        return false;
    }
    public bool Unregister(MusicBandAudioClass d) {
        // The time is read before removal, so the saved value is what the player reached.
        float time = d.GetTime();
        if (base.Unregister(d.GetHashCode().ToString())) {
            m_MusicTime[d.GetMusicType()] = time;
            RebuildPositionsMap();
            RefreshDancing();
            return true;
        }
        return false;
    }
    public void RefreshDancingOutside() {
        RebuildPositionsMap();
        RefreshDancing();
    }
    protected void RefreshDancing() {
        // The characters come from the InGameCharactersRegistrator on the same GameObject. A
        // character whose behaviour model has no current placement model is skipped.
        var chs = GetComponent<InGameCharactersRegistrator>().GetObjects();
        foreach (CharacterBase ch in chs.Values) {
            ch.Run<BehaviourModelBase>((bModel) => {
                PlacementModelBase pm = bModel.GetCurModel();
                if (pm != null) pm.RefreshActionAnimation();                
            });    
        }        
    }
    /// <summary>
    /// A character dances when the nearest music player on its own floor is closer than
    /// m_MinDistanceForDance, measured in x,y only. With a threshold of 3, a character at (5,1) and
    /// a player at (7,1) are 2 apart, so the character dances. A floor with no players returns
    /// false.
    /// </summary>
    public bool IsDancing(CharacterBase character) {
        Vector3 pos = character.transform.position;
        int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(pos);

        if (m_PositionsMap.ContainsKey(floor)) {
            float minDist = float.MaxValue;
            foreach (Vector2 p in m_PositionsMap[floor]) {
                float d = Vector2.Distance(p, (Vector2)pos);
                if (minDist > d) {
                    minDist = d;
                }
            }
            return minDist < m_MinDistanceForDance;
        }

        return false;
    }
    /// <summary>
    /// The map is rebuilt from scratch, so it matches the registry only as of the last rebuild, and
    /// players that move in between are not tracked.
    /// </summary>
    protected void RebuildPositionsMap() {
        m_PositionsMap.Clear();

        foreach (MusicBandAudioClass d in m_ObjectsDic.Values) {
            Vector3 pos = d.GetTransform().position;
            int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(pos);
            if (!m_PositionsMap.ContainsKey(floor)) {
                m_PositionsMap[floor] = new List<Vector2>();
            }
            m_PositionsMap[floor].Add((Vector2)pos);
        }
    }
    /// <summary>
    /// The time starts as the saved time for the type, or 0 if there is none. The first other
    /// registered player of the same type replaces it, and every player of that type, the included
    /// one last, is set to it. For example, two drums at 12.4 s bring a new drum to 12.4 s.
    /// </summary>
    public void SyncAudio(InstrumentMusicType musicType, MusicBandAudioClass include) {
        float time = 0.0f;
        if (m_MusicTime.ContainsKey(musicType)) {
            time = m_MusicTime[musicType];
        }

        bool getted = false;
        foreach (MusicBandAudioClass d in m_ObjectsDic.Values) {
            // Register calls this after the player is added, so the included player is excluded
            // here to avoid reading its own time.
            if (d != include) {
                if (d.GetMusicType() == musicType) {
                    if (!getted) {
                        time = d.GetTime();
                    }
                    d.SetTime(time);
                    getted = true;
                }
            }
        }

        include.SetTime(time);
    }
}
