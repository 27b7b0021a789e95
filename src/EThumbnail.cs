/// <summary>
/// Stealth gauge thumbnails; the value indexes thumbnailSprites.
/// </summary>
public enum EThumbnail
{
    None = -1 , Normal, Angry, Count
}
