/*
 * Produces a fixed run of platforms: the start piece, then m_LoopPlatformAmount loop pieces, then
 * the finish piece, each placed where the previous one ends. HasNext turns false once every piece
 * has been handed out.
 */
using UnityEngine;
using Solmevio.Patterns;

public class SequencialPlatformSelector : PlatformSelector
{
    string[] PlatformSequence;
    int m_iIndex;
    public string m_StartPlatform = "InitMod";
    public string m_FinishPlatform = "FinishMod";
    public string m_LoopPlatform = "LoopMod";
    public int m_LoopPlatformAmount = 10;

    void Awake()
    {
        // Two extra slots hold the start and finish pieces; with the default 10 loops the sequence
        // has 12 names, and indices 1 to 10 are loop pieces.
        PlatformSequence = new string[m_LoopPlatformAmount + 2];
        for (int i = 1; i < m_LoopPlatformAmount + 1; i ++)
        {
            PlatformSequence[i] = m_LoopPlatform;
        }
        PlatformSequence[0] = m_StartPlatform;
        PlatformSequence[m_LoopPlatformAmount + 1] = m_FinishPlatform;
    }

    PlatformPosition GetCurrentPlatform()
    {
        // Callers must check HasNext first, because reading past the last name throws.
        string sName = PlatformSequence[m_iIndex];
        m_iIndex++;
        return PlatformManager.GetPlatformByName (sName);
    }

    #region OVERRIDES

    public override bool HasNext()
    {
        return m_iIndex < PlatformSequence.Length;
    }

    public override PlatformPosition FirstPlatform()
    {
        // Both the start and finish names must exist in the platform manager; otherwise this logs
        // and returns null without resetting the index.
        if (!PlatformManager.HasPlatformName(m_StartPlatform) || !PlatformManager.HasPlatformName(m_FinishPlatform))
        {
            Debug.LogError("NOOOO You should create a size of [" + m_FinishPlatform + "] or [" + m_StartPlatform + "] to use it!", PlatformManager.Instance);
            return null;
        }
        m_iIndex = 0;
        return GetCurrentPlatform();
    }

    public override PlatformPosition NextPlatform(PlatformPosition platform, out Vector3 position, out Platform.Position pos, PlatformManager pManager)
    {
        // One continuous track: each piece begins where the last one ends.
        PlatformPosition pNext = GetCurrentPlatform();
        pos = Platform.Position.Far;
        position = platform.WorldEnd() - pNext.begin.localPosition;
        return pNext;
    }

    #endregion

}
