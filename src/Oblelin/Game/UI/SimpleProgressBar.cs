/*
 * Progress bar widget with a front fill image, driven by SetProgress, and a row of slot images
 * whose number SetupSlotCount grows or shrinks. New slots are cloned from a template image under
 * the slot parent. Removal works from the end of the array, so the slots that remain keep their
 * positions and indexes.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class SimpleProgressBar : UIWidget
    {
        [SerializeField] private uint m_slotCount = 0;
        [SerializeField] float m_currentProgress = 0;
        [SerializeField] Sprite m_slotSprite;
        [SerializeField] Sprite m_backSprite;
        [SerializeField] Sprite m_fillSprite;
        [SerializeField] Image m_frontFillImage;
        [SerializeField] Transform m_slotParent;
        [SerializeField] Image[] m_slotArray = new Image[0];
        [SerializeField, Tooltip("should be a inactive object")] Image m_tempFillPrefab;
        /// <summary>
        /// sets the progress
        /// </summary>
        public  void SetProgress(float progress)
        {
            // Image.fillAmount clamps to the 0 to 1 range, while m_currentProgress keeps the raw
            // value passed in.
            m_frontFillImage.fillAmount = m_currentProgress = progress;
        }

        public void SetupSlotCount(uint count)
        {
            int sizeofArray = m_slotArray.Length;

            // resize
            if (count > sizeofArray)
            {
                // Set the size of the slot array
                // add new slot to the back
                Array.Resize(ref m_slotArray, (int)count);

                for (int i = sizeofArray; i < count; i++)
                {
                    // The template is meant to be inactive, so each clone is activated after
                    // instantiating and then given the sliced slot sprite.
                    m_slotArray[i] = Instantiate<Image>(m_tempFillPrefab, m_slotParent);
                    m_slotArray[i].gameObject.SetActive(true);
                    m_slotArray[i].type = Image.Type.Sliced;
                    m_slotArray[i].sprite = m_slotSprite;
                }
            }
            else if (count < sizeofArray)
            {
                // Walks down from the old length: shrinking from 5 to 3 destroys indexes 4 then 3.
                // In the editor outside play mode DestroyImmediate is used, because Destroy is not
                // allowed there.
                for (int i = sizeofArray; i > count; i--)
                {
                    // destroy from the back
                    if(Application.isEditor && !Application.isPlaying)
                    {
                        DestroyImmediate(m_slotArray[i-1].gameObject);
                    }
                    else
                    {
                        Destroy(m_slotArray[i-1].gameObject);
                    }

                    m_slotArray[i-1] = null;
                }

                Array.Resize(ref m_slotArray, (int)count);
            }

            m_slotCount = count;
        }
    }
}
