/*
 * Serializable description of one tutorial page: a media type that chooses between a video stream
 * and an image, optional images per language, and localized title and description text.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Data needed to eventually add a page entry.
/// </summary>
[Serializable]
public struct TutorialPageData
{
    public enum TutorialMediaType
    {
        Video,
        Image
    };
    [Serializable]
    public struct LocalizedImage
    {
        /// <summary>
        /// Language code paired with the image for that language.
        /// </summary>
        [SerializeField] string m_languageCode;
        [SerializeField] Sprite m_image;

        public string           LanguageCode    => m_languageCode;
        public Sprite           Image           => m_image;
    }
    /// <summary>
    /// Names which of the two media fields, VideoStream or Image, the page uses.
    /// </summary>
    public TutorialMediaType                MediaType;
    /// <summary>
    /// The attribute lists mp4 and webm as the streaming asset extensions.
    /// </summary>
    [StreamingAssetExtensions("mp4,webm")] public StreamingAssetObject VideoStream;
    public Sprite                           Image;
    public List<LocalizedImage>             LocalizedImages;
    public LocalizedString                  Title;
    public LocalizedString                  Description;
}
