/*
 * Replays one recorded battle action by storing the action and its recording, then calling an
 * overridable hook in which subclasses read the action's positional parameters through typed
 * getters. ReproduceAction must run before any getter, since every getter reads the stored action,
 * and each call replaces the previous action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Utils.Extensions;
using UnityEngine;

namespace Solmevio.Replay
{
    public abstract class ReplayBattleActionHandler
    {
        #region Protected fields

        protected ReplayBattleAction m_pCurrentAction;

        #endregion

        #region Protected GM

        // this current animating recording
        protected ReplayRecording m_pCurrentlyPlayingRecording { get; private set; }

        protected ReplayBattleActionHandler()
        {
        }

        #endregion

        #region Public methods

        public void ReproduceAction(ReplayRecording pCurrRecording, ReplayBattleAction pAction)
        {
            m_pCurrentAction = pAction;

            // Both values are assigned before the hook runs, so the override and any getter it
            // calls see the new action rather than the previous one.
            m_pCurrentlyPlayingRecording = pCurrRecording;
            
            OnHandleAction();
        }
        
        #endregion

        #region Protected methods
        
        protected T GetEnumParam< T >( int pParamIndex )
        {
            // Parses the stored value's text, so both a member name and a numeric string map to a
            // member of T; this getter has no bounds check, unlike most of the others.
            return (T)Enum.Parse(typeof(T), m_pCurrentAction.m_lData[pParamIndex].ToString() );
        }

        protected float GetFloatParam( int pParamIndex )
        {
            // An index at or past the end yields -1, which a caller cannot tell apart from a
            // recorded -1.
            if( pParamIndex >= m_pCurrentAction.m_lData.Count)
            {
                return -1;
            }
            return m_pCurrentAction.m_lData[pParamIndex].toFloat();
        }

        protected int GetIntParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentAction.m_lData.Count )
            {
                return -1;
            }
            return int.Parse(m_pCurrentAction.m_lData[pParamIndex].ToString());
        }

        protected string GetStringParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentAction.m_lData.Count )
            {                
                return "PARAM_INDEX_DOESNT_EXIST";
            }
            return m_pCurrentAction.m_lData[pParamIndex].ToString();
        }

        protected Vector3 GetVector3Param( int pParamIndex )
        {
            Vector3 pVec = Vector3.zero;

            // Missing data or an out-of-range index gives Vector3.zero; otherwise the entry must
            // be a list of at least three numbers, so [1, 2, 3] gives (1, 2, 3) and any extra
            // entries are ignored.
            if( m_pCurrentAction.m_lData != null && pParamIndex >= 0 && pParamIndex < m_pCurrentAction.m_lData.Count )
            {
                ArrayList pArray = (ArrayList)m_pCurrentAction.m_lData[pParamIndex];

                for( int index = 0; index < 3; index++ )
                {
                    pVec[index] = pArray[index].toFloat();
                }
            }

            return pVec;
        }

        protected List< T > GetListParam< T >( int pParamIndex )
        {
            ArrayList pArray = (ArrayList)m_pCurrentAction.m_lData[pParamIndex];

            List< T > pList = new List< T >();

            for( int index = 0; index < pArray.Count; index++ )
            {
                // Each element is cast, not converted, so its boxed type must be exactly T; a
                // boxed double, for example, cannot become a float.
                pList.Add((T)pArray[index]);
            }

            return pList;
        }

        protected ArrayList GetArrayListParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentAction.m_lData.Count )
            {
                return new ArrayList();
            }
            return (ArrayList)m_pCurrentAction.m_lData[pParamIndex];
        }

        protected Hashtable GetHashtableParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentAction.m_lData.Count )
            {
                return null;
            }
            return (Hashtable)m_pCurrentAction.m_lData[pParamIndex];
        }

        #endregion

        #region MonoBehaviour

        protected virtual void OnHandleAction()
        {
            //To be overriden by subclass
        }

        #endregion
    }
}
