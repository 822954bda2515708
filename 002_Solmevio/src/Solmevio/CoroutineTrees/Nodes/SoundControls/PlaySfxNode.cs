/*
 * Plays a sound effect as one step of a coroutine tree, taking the clip, the audio source and the
 * volume scale from the tree context and falling back to the inspector defaults. Each input is
 * first validated in the context, and only a valid context value is extracted; otherwise the
 * matching default field is used. A missing clip or source ends the step with a failure before
 * anything plays, while a missing volume silently uses DefaultVolumeScale. After playing, the step
 * reports success, optionally after waiting out the clip's length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Solmevio.CoroutineTrees.Nodes.SoundControls
{
    public class PlaySfxNode : BaseCoroutineNode
    {
        [Header("Play SFX Properties")]
        [SerializeField]
        protected AudioClip DefaultClip;

        [SerializeField]
        protected AudioSource DefaultAudioSource;

        /// <summary>
        /// When set, the step holds until the clip's length has passed, so the tree's next step
        /// starts after the sound ends rather than at once.
        /// </summary>
        [SerializeField]
        protected bool WaitForClipEnd;

        /// <summary>
        /// Used as the PlayOneShot volume scale when the context has no valid value under the
        /// volume key; 1.0 plays at the source's own volume.
        /// </summary>
        [SerializeField]
        protected float DefaultVolumeScale = 1.0f;

        /// <summary>
        /// Each key accepts one type, and these lists go to ValidateInContext, so a value of any
        /// other type counts as missing and the default is used instead.
        /// </summary>
        protected static readonly List<Type> CLIP_TO_PLAY_TYPES = new List<Type>(new Type[] { typeof(AudioClip) });
        protected static readonly List<Type> AUDIO_SOURCE_TYPES = new List<Type>(new Type[] { typeof(AudioSource) });
        protected static readonly List<Type> VOLUME_SCALE_TYPES = new List<Type>(new Type[] { typeof(float) });

        /// <summary>
        /// Context keys read by ExecuteStep and also listed by InputContextVariables, so both must
        /// change together if a key is renamed.
        /// </summary>
        protected const string CLIP_TO_PLAY_KEY = "PlaySfx:Clip";
        protected const string AUDIO_SOURCE_KEY = "PlaySfx:AudioSource";
        protected const string VOLUME_SCALE_KEY = "PlaySfx:VolumeScale";

        public override string[] InputContextVariables
        {
            get
            {
                return new string[]
                {
                    CLIP_TO_PLAY_KEY,
                    AUDIO_SOURCE_KEY,
                    VOLUME_SCALE_KEY
                };
            }
        }

        public override string NodeDescription
        {
            get
            {
                return "Plays the given clip from the given audio source with the given volume scale.";
            }
        }

        public override string[] OutputContextVariables
        {
            get
            {
                // The step writes nothing back to the context.
                return new string[] {};
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            // Every path below either assigns these or ends the step before they are used, so the
            // zero volume is never played.
            AudioClip pClipToPlay = null;
            AudioSource pAudioSource = null;
            float fVolumeScale = 0.0f;

            string sClipToPlayValidationResult = ValidateInContext(pContext, PlaySfxNode.CLIP_TO_PLAY_KEY, CLIP_TO_PLAY_TYPES, false, false, false);

            if (string.IsNullOrEmpty(sClipToPlayValidationResult))
            {
                pClipToPlay = ExtractFromContext<AudioClip>(pContext, PlaySfxNode.CLIP_TO_PLAY_KEY, false, false);
            }
            else
            {
                // The context clip is missing or invalid, so the default is the only fallback;
                // without it the step fails and stops.
                if (DefaultClip == null)
                {
                    dNotifyFailure("No clip to play!!!");
                    yield break;
                }
                else
                {
                    pClipToPlay = DefaultClip;
                }
            }

            string sAudioSourceValidationResult = ValidateInContext(pContext, PlaySfxNode.AUDIO_SOURCE_KEY, AUDIO_SOURCE_TYPES, true, true, true);

            if (string.IsNullOrEmpty(sAudioSourceValidationResult))
            {
                pAudioSource = ExtractFromContext<AudioSource>(pContext, PlaySfxNode.AUDIO_SOURCE_KEY, true, true);
            }
            else
            {
                if (DefaultAudioSource == null)
                {
                    dNotifyFailure("No source to play from!!!");
                    yield break;
                }
                else
                {
                    pAudioSource = DefaultAudioSource;
                }
            }

            string sVolumeScaleValidationResult = ValidateInContext(pContext, PlaySfxNode.VOLUME_SCALE_KEY, VOLUME_SCALE_TYPES, false, false, false);

            if (string.IsNullOrEmpty(sVolumeScaleValidationResult))
            {
                fVolumeScale = ExtractFromContext<float>(pContext, PlaySfxNode.VOLUME_SCALE_KEY, false, false);
            }
            else
            {
                fVolumeScale = DefaultVolumeScale;
            }

            // The clip is also assigned to the source and then played through PlayOneShot with the
            // scale. For example, a scale of 0.5 plays it at half the source's volume.
            pAudioSource.clip = pClipToPlay;
            pAudioSource.PlayOneShot(pClipToPlay, fVolumeScale);

            if (WaitForClipEnd)
            {
                // WaitForSeconds counts scaled game time, so a 2-second clip under a time scale of
                // 0.5 keeps the step waiting for 4 seconds of real time.
                yield return new WaitForSeconds(pClipToPlay.length);
            }

            dNotifySuccess(string.Format("Successfully played the clip called {0} from the audio source {1}!", pClipToPlay.name, pAudioSource.name));
            yield break;
        }
    }
}
