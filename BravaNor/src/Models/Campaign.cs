using Newtonsoft.Json;

namespace BravaNor.Models
{
    /// <summary>
    /// Filled by Newtonsoft from the campaign list JSON. Only the JsonProperty strings must match
    /// the service keys, including their case. The C# property names can change freely.
    /// </summary>
    public class Campaign
    {
        /// <summary>
        /// Campaign identifier
        /// </summary>
        [JsonProperty("id")]
        public int ID { get; set; }

        /// <summary>
        /// Campaign UTC creation Date
        /// </summary>
        [JsonProperty("creationdate")]
        public long CreationDate { get; set; }

        /// <summary>
        /// Campaign UTC update Date
        /// </summary>
        [JsonProperty("updatedate")]
        public long UpdateDate { get; set; }

        /// <summary>
        /// Campaign is new. Warning : means is new on SyreVex Publisher Control Panel only, nothing about App new or not.
        /// </summary>
        [JsonProperty("isnew")]
        public int IsNew { get; set; }

        /// <summary>
        /// Target Link
        /// </summary>
        [JsonProperty("clickcampaignlink")]
        public string ClickCampaignLink { get; set; }

        /// <summary>
        /// Concerned App identifier. When click on tile, value saved in Personal SyreVex Notepad
        /// </summary>
        [JsonProperty("appdealsid")]
        public int DealID { get; set; }

        /// <summary>
        /// indicator to know if promo invite from SyreVex to register to SyreVex
        /// </summary>
        [JsonProperty("ispromoforsyrevex")]
        public int InviteToRegister { get; set; }

        /// <summary>
        /// If content will be downloaded after App Install, percent discount could be apply on app content (if content contains Ads)
        /// </summary>
        [JsonProperty("maxpercentdiscountoncontent")]
        public int ContentPercentDiscount { get; set; }

        /// <summary>
        /// If content will be downloaded after App Install, amount discount could be apply on app content (if content contains Ads)
        /// </summary>
        [JsonProperty("maxamountsavedoncontent")]
        public int ContentAmountSaved { get; set; }

        /// <summary>
        /// Maximum App Install available for this Campaign
        /// </summary>
        [JsonProperty("maxitemsleft")]
        public int MaxItemsLeft { get; set; }

        /// <summary>
        /// Is Campaign is really an SyreVex Exclusive Offer on Advertised App
        /// </summary>
        [JsonProperty("issyrevexexclusiveoffer")]
        public int IsSyreVexExclusiveOffer { get; set; }

        /// <summary>
        /// Advertised App current price
        /// </summary>
        [JsonProperty("newprice")]
        public double NewAppPrice { get; set; }

        /// <summary>
        /// Advertised App current price (localized and formatted) (ex : Free, ... US$ 0.00, ... €0,00)
        /// </summary>
        [JsonProperty("newpricestr")]
        public string NewAppPriceStr { get; set; }

        /// <summary>
        /// Advertised App previous price
        /// </summary>
        [JsonProperty("previousprice")]
        public double PreviousAppPrice { get; set; }

        /// <summary>
        /// Advertised App previous price (localized and formatted) (ex : Free, ... US$ 0.00, ... €0,00)
        /// </summary>
        [JsonProperty("previouspricestr")]
        public string PreviousAppPriceStr { get; set; }

        /// <summary>
        /// Campaign expiration date. Warning : When expired, it will be turned OFF even if it's not yet chronologically expired.
        /// </summary>
        [JsonProperty("dealexpirationdate")]
        public long DealExpirationDate { get; set; }

        /// <summary>
        /// Advertised App image url
        /// </summary>
        [JsonProperty("adimageurl")]
        public string AdImageUrl { get; set; }

        /// <summary>
        /// Advertised App rating
        /// </summary>
        [JsonProperty("apprating")]
        public double AppRating { get; set; }

        /// <summary>
        /// Ad Header Text only for HTML5 Ad Type
        /// </summary>
        [JsonProperty("adheadertext")]
        public string AdHeaderText { get; set; }

        /// <summary>
        /// Ad Subtitle short text only for HTML5 Ad Type
        /// </summary>
        [JsonProperty("adsubtitleshorttext")]
        public string AdSubtitleShortText { get; set; }

        /// <summary>
        /// Ad Subtitle long text only for HTML5 Ad Type
        /// </summary>
        [JsonProperty("adsubtitlelongtext")]
        public string AdSubtitleLongText { get; set; }

        /// <summary>
        /// Ad Special offer text only for HTML5 Ad Type
        /// </summary>
        [JsonProperty("adsubtitlespecialoffer")]
        public string AdSubtitleSpecialOffer { get; set; }

        /// <summary>
        /// HTML5 Content. If not null, it will do target type display on dedicated HTML personalized content. If it's null, it will check HTMLAdContentURL value.
        /// </summary>
        [JsonProperty("htmladcontent")]
        public string HTMLAdContent { get; set; }

        /// <summary>
        /// HTML5 Content URL to display only if HTMLAdContent, if not null, is null. If it's not null and HTMLAdContent is null, it will do target type display on given url content. If both are null, it will check AdImageUrl value.
        /// </summary>
        [JsonProperty("htmladcontenturl")]
        public string HTMLAdContentURL { get; set; }

        /// <summary>
        /// Target Type Display i.e. if it's Inside SyreVex, click will dedicate target display to showDetail of concerned App.
        /// </summary>
        [JsonProperty("targettype")]
        public int TargetTypeID { get; set; }

        /// <summary>
        /// For App or Content Type only : Type of discount apply on campaign
        /// 1 : display on campaign is only an amount, no special offer, no discount percent, just App currency (US$, €, etc)
        /// 2 : display on campaign is App currency (US$, €, etc) + discount percent (ex : promo = 10%)
        /// 3 : display on campaign is amount discount (ex : save US$ 2,00)
        /// </summary>
        [JsonProperty("discounttype")]
        public int DiscountTypeID { get; set; }

        /// <summary>
        /// Type of ad on Campaign
        /// 1 : for App Install
        /// 2 : for Content
        /// 3 : for Content Claimer
        /// 4 : for HTML5 content
        /// </summary>
        [JsonProperty("adtype")]
        public int AdTypeID { get; set; }

        /// <summary>
        /// Custom message to end user
        /// </summary>
        [JsonProperty("customMessageToEndUser")]
        public string CustomMessageToEndUser { get; set; }

        /// <summary>
        /// Custom link to end user when SyreVex internally should display default full screen (like SyreVex discover campagns)
        /// </summary>
        [JsonProperty("customInternalLinkToEndUser")]
        public string CustomInternalLinkToEndUser { get; set; }

        /// <summary>
        /// Flag to know if SyreVex Exclusive Offer requires SyreVex download by user to get it.
        /// </summary>
        [JsonProperty("exclusiveOfferRequiresSyreVexDownload")]
        public int ExclusiveOfferRequiresSyreVexDownload { get; set; }
    }
}
