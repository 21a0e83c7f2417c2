using Steamworks;

public class UGCLanguage
{
    // Language with Steam UGC details.
    public UGCLanguage(SteamUGCDetails_t _details)
    {
        this.details = _details;
        this.Local = false;
    }

    // Generate a local language.
    public UGCLanguage(string localTitle, string localPath, ulong id)
    {
        this.Local = true;
        this.Local_Title = localTitle;
        this.Local_Path = localPath;
        // Only the published-file ID is filled in, from id.
        this.Local_ID = default(PublishedFileId_t);
        this.Local_ID.m_PublishedFileId = id;
    }

    // Get the file ID.
    public PublishedFileId_t m_nPublishedFileId
    {
        get
        {
            // Steam entries read from details. Local ones return their own ID.
            if (!this.Local)
            {
                return this.details.m_nPublishedFileId;
            }
            return this.Local_ID;
        }
    }

    // Get the title.
    public string m_rgchTitle
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_rgchTitle;
            }
            return this.Local_Title;
        }
    }

    // Get the description.
    public string m_rgchDescription
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_rgchDescription;
            }
            // Local languages have no description.
            return string.Empty;
        }
    }

    // Get or set the Steam visibility. Ignores local languages.
    public ERemoteStoragePublishedFileVisibility m_eVisibility
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_eVisibility;
            }
            // Local languages always report Unlisted.
            return ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityUnlisted;
        }
        set
        {
            // Writes only the stored copy of details and is not sent to Steam here. For local
            // languages it is dropped.
            if (!this.Local)
            {
                this.details.m_eVisibility = value;
            }
        }
    }

    // Get the tags.
    public string m_rgchTags
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_rgchTags;
            }
            // Local languages have no tags.
            return string.Empty;
        }
    }

    // Steam user ID.
    public ulong m_ulSteamIDOwner
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_ulSteamIDOwner;
            }
            // Local languages have no owner, so they report 0.
            return 0uL;
        }
    }

    // Steam preview file.
    public UGCHandle_t m_hPreviewFile
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_hPreviewFile;
            }
            // Local languages have no preview, so they report the default handle.
            return default(UGCHandle_t);
        }
    }

    public uint m_unVotesUp
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_unVotesUp;
            }
            // Local languages have no votes.
            return 0U;
        }
    }

    public uint m_unVotesDown
    {
        get
        {
            if (!this.Local)
            {
                return this.details.m_unVotesDown;
            }
            // Local languages have no votes.
            return 0U;
        }
    }

    // Steam details.
    public SteamUGCDetails_t details;

    // Is this a local language?
    public bool Local;

    // The title of the local language, if any.
    public string Local_Title;

    // The path to the local language.
    public string Local_Path;

    // The ID of the local language.
    public PublishedFileId_t Local_ID;

    // The version of the local language.
    public float Local_Version = -1f;
}
