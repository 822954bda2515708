/*
 * Hands one piece of recorded static data to a subclass: HandleStaticData stores the data and its
 * recording, then calls OnHandleStaticData, whose override pulls positional values out of the
 * data's m_lData list with the typed getters. Each call overwrites the stored data, so the getters
 * only make sense during or after that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Utils.Extensions;
using UnityEngine;

namespace Solmevio.Replay
{
    public abstract class ReplayStaticDataHandler
    {
        #region Protected fields

        /// <summary>
        /// Replaced on every HandleStaticData call; all the getters read its m_lData and none of
        /// them change it.
        /// </summary>
        protected ReplayStaticData m_pCurrentStaticData;

        #endregion

        #region Protected GM

        // this current animating recording
        protected ReplayRecording m_pCurrentlyPlayingRecording { get; private set; }

        protected ReplayStaticDataHandler()
        {
        }

        #endregion

        #region Public methods

        public void HandleStaticData(ReplayRecording pCurrRecording, ReplayStaticData pHandledData)
        {
            m_pCurrentStaticData = pHandledData;

            m_pCurrentlyPlayingRecording = pCurrRecording;
            
            // Must come last, after both assignments, since the override reads through them.
            OnHandleStaticData();
        }
        
        #endregion

        #region Protected methods
        
        protected T GetEnumParam< T >( int pParamIndex )
        {
            return (T)Enum.Parse(typeof(T), m_pCurrentStaticData.m_lData[pParamIndex].ToString() );
        }

        protected float GetFloatParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentStaticData.m_lData.Count)
            {
                return -1;
            }
            return m_pCurrentStaticData.m_lData[pParamIndex].toFloat();
        }

        protected int GetIntParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentStaticData.m_lData.Count )
            {
                return -1;
            }
            // Goes through the value's text, so a stored 7 or "7" both give 7, while text such as
            // "2.5" makes int.Parse throw.
            return int.Parse(m_pCurrentStaticData.m_lData[pParamIndex].ToString());
        }

        protected string GetStringParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentStaticData.m_lData.Count )
            {                
                return "PARAM_INDEX_DOESNT_EXIST";
            }
            return m_pCurrentStaticData.m_lData[pParamIndex].ToString();
        }

        protected Vector3 GetVector3Param( int pParamIndex )
        {
            Vector3 pVec = Vector3.zero;

            if( m_pCurrentStaticData.m_lData != null && pParamIndex >= 0 && pParamIndex < m_pCurrentStaticData.m_lData.Count )
            {
                ArrayList pArray = (ArrayList)m_pCurrentStaticData.m_lData[pParamIndex];

                for( int index = 0; index < 3; index++ )
                {
                    pVec[index] = pArray[index].toFloat();
                }
            }

            return pVec;
        }

        protected List < T > GetListParam < T > ( int pParamIndex )
        {
            ArrayList pArray = (ArrayList)m_pCurrentStaticData.m_lData[pParamIndex];

            List < T > pList = new List< T >();

            for( int index = 0; index < pArray.Count; index++ )
            {
                pList.Add((T)pArray[index]);
            }

            return pList;
        }

        protected ArrayList GetArrayListParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentStaticData.m_lData.Count )
            {
                return new ArrayList();
            }
            // Hands back the stored list itself, so a caller's changes show in the data; a missing
            // index gives a new empty list that can be looped over without a null check.
            return (ArrayList)m_pCurrentStaticData.m_lData[pParamIndex];
        }

        protected Hashtable GetHashtableParam( int pParamIndex )
        {
            if( pParamIndex >= m_pCurrentStaticData.m_lData.Count )
            {
                // A missing index here gives null rather than an empty table, so callers must
                // check before reading keys.
                return null;
            }
            return (Hashtable)m_pCurrentStaticData.m_lData[pParamIndex];
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// The base does nothing, so a subclass that does not override it leaves the data unread.
        /// </summary>
        protected virtual void OnHandleStaticData()
        {
            //To be overriden by subclass
        }

        #endregion
    }
}
