/*
 * Fills a scrolling list with one pooled view for each collectable when the popup wakes. Views go
 * into a pictures table or a wallpapers table according to their category, and two toggle buttons
 * switch which table is visible. On wake the popup first saves player progress. It then clears
 * views left from an earlier opening, spawns new ones and shows the pictures table. Every tab
 * switch runs the same coroutine, and a disabled button marks the tab currently shown.
 */
using Solmevio.Spawnpool;
using Solmevio.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectablesListPopup : GameBasePopup
{
    //////////////////////////////////////////////////////////////////////////
    //	p r o t e c t e d   m e t h o d s
    //////////////////////////////////////////////////////////////////////////
    #region Protected Methods

    protected override void OnWake()
    {
        base.OnWake();

        // Saving runs before populating, and SyncWithServer swallows exceptions, so a failed save
        // cannot stop the list from opening.
        SyncWithServer();
        // Despawning here keeps views from an earlier opening from sitting in the tables beside
        // the newly spawned ones.
        ResetVariables();
        Populate(CollectableManager.AllCollectables);
        // Arts starts disabled and wallpapers enabled, which matches the pictures table that
        // Populate selects by passing true.
        SetupButtons();
        AdjustScrollViewDepth(m_pCollectablesScrollView,1);
    }

    protected override void OnSleep()
    {
        base.OnSleep();
        ResetVariables();
    }


    #endregion

    //////////////////////////////////////////////////////////////////////////
    //	p r i v a t e   m e t h o d s
    //////////////////////////////////////////////////////////////////////////
    #region Private Methods
    
    void SyncWithServer()
    {
        try
        {
            Solmevio.Patterns.SingletonClass<PlayerDataManager>.GetInstance().SavePlayerProgress(true);
        }
        catch(Exception eError)
        {
            // An exception from the save is only logged, and the popup keeps opening.
            Debug.Log("fudeu" + eError.Data);
        }
    }

    void ResetVariables()
    {
        if(m_pCollectablesScrollView!=null)
        {
            m_pCollectablesScrollView.ResetPosition();
        }
        if(m_pCollectablePool!=null)
        {
            m_pCollectablePool.DespawnAll();
        }
        if(m_pArtsButton!=null)
        {
            m_pArtsButton.isEnabled=false;
        }
        if(m_pWallpapersButton!=null)
        {
            m_pWallpapersButton.isEnabled=false;
        }
   }
    void Populate(List<Collectable> lCollectables)
    {
        // Nothing is spawned unless the list, both tables and the pool are all assigned; null
        // entries and failed spawns are skipped one by one.
        if(lCollectables!=null
            && m_pPicturesRoot != null
            && m_pWallpapersRoot != null
            && m_pCollectablePool != null)
        {
            for(int i=0;i<lCollectables.Count;i++)
            {
                Collectable pCollectable = lCollectables[i];
                if(pCollectable!=null)
                {
                    UIViewCollectable pView=m_pCollectablePool.Spawn<UIViewCollectable>();
                    if(pView!=null)
                    {
                        pView.Load(pCollectable);
                        // Only Picture goes to the pictures table; every other category falls into
                        // the wallpapers table.
                        if(pCollectable.Type == Collectable.Category.Picture)
                        {
                            RenrenorNGUITools.Reparent(m_pPicturesRoot.transform,pView.transform);
                        }
                        else
                        {
                            RenrenorNGUITools.Reparent(m_pWallpapersRoot.transform,pView.transform);
                        }
                    }
                }
            }
            StartCoroutine(ResetScrollView(true));
        }
    }
    IEnumerator ResetScrollView(bool bEnableArt)
    {
            // The scroll view is turned off for one frame and back on, then both tables are
            // flagged to reposition and another frame passes, so NGUI can lay out the children
            // before the scroll position is reset.
            m_pCollectablesScrollView.gameObject.SetActive(false);
            yield return null;
            m_pCollectablesScrollView.gameObject.SetActive(true);
            if(m_pPicturesRoot!=null)
            {
                m_pPicturesRoot.repositionNow=true;
            }
            if(m_pWallpapersRoot!=null)
            {
                m_pWallpapersRoot.repositionNow=true;
            }
            yield return null;
            if(m_pCollectablesScrollView!=null)
            {
                m_pCollectablesScrollView.ResetPosition();
            }
            // bEnableArt true shows pictures and hides wallpapers; false does the reverse.
            m_pPicturesRoot.gameObject.SetActive(bEnableArt);
            m_pWallpapersRoot.gameObject.SetActive(!bEnableArt);
    }
    void SetupButtons()
    {
        if(m_pArtsButton!=null)
        {
            m_pArtsButton.isEnabled=false;
        }
        if(m_pWallpapersButton!=null)
        {
            m_pWallpapersButton.isEnabled=true;
        }
    }
    #endregion
    //////////////////////////////////////////////////////////////////////////
    //	UI e v e n t s
    //////////////////////////////////////////////////////////////////////////
    #region UI Events

    public void OnArtsButtonClicked()
    {
        if(CanClick())
        {
            m_pArtsButton.isEnabled=false;
            m_pWallpapersButton.isEnabled=true;
            StartCoroutine(ResetScrollView(true));
        }
    }
    public void OnWallpapersButtonClicked()
    {
        if(CanClick())
        {
            m_pArtsButton.isEnabled=true;
            m_pWallpapersButton.isEnabled=false;
            StartCoroutine(ResetScrollView(false));
        }
    }
    /// <summary>
    /// Both tab handlers act only when both buttons are assigned, since each one writes to both.
    /// </summary>
    bool CanClick()
    {
        return m_pArtsButton!=null && m_pWallpapersButton != null;
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////
    //	e x p o r t i n g   v a r i a b l e s
    //////////////////////////////////////////////////////////////////////////
    #region Exporting Variables

    [SerializeField][HeaderAttribute("Scroll Action")]
    SpawnPool m_pCollectablePool;
    [SerializeField]
    UIScrollView m_pCollectablesScrollView;
    [SerializeField]
    UITable m_pPicturesRoot;
    [SerializeField]
    UITable m_pWallpapersRoot;

    [SerializeField][HeaderAttribute("Toggle Action")]
    UIRenrenorButton m_pArtsButton;
    [SerializeField]
    UIRenrenorButton m_pWallpapersButton;
    #endregion
}
