/*
 * Holds the bindable display state for one offer: its ids, its deal type, images, text fields and
 * a set of Visibility flags for a view to bind to. Each property pairs a private backing field
 * with a setter that stores the value and calls OnPropertyChanged from ViewModelBase. Id, type,
 * image and text setters notify only when the value changes, while Visibility setters notify on
 * every assignment. HideIfHighlighted and HighlightedImgSource compute their getters and never
 * read their own fields, so their setters exist only to raise notifications. After Highlighted
 * changes, assign HideIfHighlighted (any value) so that bindings to it refresh.
 */
using Windows.UI.Xaml.Media;

using Windows.UI.Xaml;
using BravaNor.Libs.Helpers;
using System;
using Windows.Storage;
using System.Globalization;

namespace BravaNor.ViewModels.Items
{
    /// <summary>
    /// Bindable state for one offer on the wall. Every setter raises PropertyChanged with the
    /// property's name so XAML bindings refresh; a misspelled name string silently stops that
    /// binding from updating.
    /// </summary>
    public class ItemDealViewModel : ViewModelBase
    {


        #region Public properties & attributes

        /// <summary>
        /// Explicit numeric values let an integer deal type be cast straight to this enum, so
        /// existing numbers must not be renumbered. NONE is the default until a type is assigned.
        /// </summary>
        public enum DealTypeID
        {
            /// <summary>
            /// Because this member is zero, casting an int that was never filled in (0) gives
            /// SYREVEX_CAMPAIGN rather than NONE.
            /// </summary>
            SYREVEX_CAMPAIGN = 0, 
            APPDEALS = 1, 
            APP = 2, 
            INVITE_TO_REGISTER = 3,
            /// <summary>
            /// A cast from an int outside 0 to 4, for example 7, still succeeds in C# and yields an
            /// unnamed value, which the DealType setter stores and notifies like any other.
            /// </summary>
            NONE = 4
        }


        private int _campID;
        /// <summary>
        /// Starts at 0 and accepts any int, including zero and negatives.
        /// </summary>
        public int CampID
        {
            get
            {
                return _campID;
            }

            set
            {
                // Ints compare by value, so assigning 5 twice in a row raises PropertyChanged only
                // for the first assignment.
                if (_campID != value)
                {
                    _campID = value;
                    OnPropertyChanged("CampID");
                }
            }
        }


        private int _dealID;
        /// <summary>
        /// Kept separately from CampID: setting one never updates the other, so a caller filling an
        /// offer sets both.
        /// </summary>
        public int DealID
        {
            get
            {
                return _dealID;
            }

            set
            {
                if (_dealID != value)
                {
                    _dealID = value;
                    OnPropertyChanged("DealID");
                }
            }
        }

        private int _appAdvertisedID;
        /// <summary>
        /// The notification string in the setter must keep exactly this spelling, AppAvertisedID,
        /// and not the backing field's spelling, or bindings to this name stop refreshing.
        /// </summary>
        public int AppAvertisedID
        {
            get
            {
                return _appAdvertisedID;
            }

            set
            {
                if (_appAdvertisedID != value)
                {
                    _appAdvertisedID = value;
                    OnPropertyChanged("AppAvertisedID");
                }
            }
        }

        /// <summary>
        /// Starts as NONE rather than the enum's zero value, so an unset deal is not taken as
        /// SYREVEX_CAMPAIGN.
        /// </summary>
        DealTypeID _dealType = DealTypeID.NONE;
        /// <summary>
        /// Enum values compare by number, so reassigning the current type raises no notification.
        /// </summary>
        public DealTypeID DealType
        {
            get
            {
                return _dealType;
            }

            set
            {
                if (_dealType != value)
                {
                    _dealType = value;
                    OnPropertyChanged("DealType");
                }
            }
        }

      
        private ImageSource _appImg;
        /// <summary>
        /// Starts null, unlike the text fields, so a binding shows no image until one is assigned.
        /// </summary>
        public ImageSource AppImg
        {
            get
            {
                return _appImg;
            }

            set
            {
                // ImageSource is a class, so this compares references: a new instance showing the
                // same picture counts as a change and notifies, while assigning null when the
                // field is already null does not.
                if (_appImg != value)
                {
                    _appImg = value;                    
                    OnPropertyChanged("AppImg");
                }
            }
        }



        /// <summary>
        /// Text properties start as String.Empty so bindings show blank text instead of null before
        /// data arrives.
        /// </summary>
        private string _iconPath = String.Empty;
        /// <summary>
        /// A path string stored beside AppImg: neither property is derived from the other here, so
        /// a caller that changes one must change the other itself.
        /// </summary>
        public string IconPath
        {
            get
            {
                return _iconPath;
            }

            set
            {
                // Strings compare by content, so a new string with the same characters raises
                // nothing. Assigning null over the initial String.Empty does notify and stores
                // null.
                if (_iconPath != value)
                {
                    _iconPath = value;
                    OnPropertyChanged("IconPath");
                }
            }
        }

    
        private ImageSource _clockImg;
        /// <summary>
        /// Starts null, like AppImg. It is independent of ClockPath in the same way that AppImg is
        /// independent of IconPath.
        /// </summary>
        public ImageSource ClockImg
        {
            get
            {
                return _clockImg;
            }

            set
            {
                if (_clockImg != value)
                {
                    _clockImg = value;
                    OnPropertyChanged("ClockImg");
                }
            }
        }



        /// <summary>
        /// Despite the name this holds an ImageSource, not a URL string.
        /// </summary>
        private ImageSource _adBannerURL;
        /// <summary>
        /// Compared by reference in the setter, the same as AppImg.
        /// </summary>
        public ImageSource AdBannerURL
        {
            get
            {
                return _adBannerURL;
            }

            set
            {
                if (_adBannerURL != value)
                {
                    _adBannerURL = value;
                    OnPropertyChanged("AdBannerURL");
                }
            }
        }

        private string _clockPath = String.Empty;
        /// <summary>
        /// Setting this does not load or change ClockImg.
        /// </summary>
        public string ClockPath
        {
            get
            {
                return _clockPath;
            }

            set
            {
                if (_clockPath != value)
                {
                    _clockPath = value;
                    OnPropertyChanged("ClockPath");
                }
            }
        }


        private string _appDescription = String.Empty;
        /// <summary>
        /// Stored exactly as assigned: no trimming, shortening or formatting happens here.
        /// </summary>
        public string AppDescription
        {
            get
            {
                return _appDescription;
            }

            set
            {
                if (_appDescription != value)
                {
                    _appDescription = value;
                    OnPropertyChanged("AppDescription");
                }
            }
        }


        private string _detailedDeadline = String.Empty;
        /// <summary>
        /// Text only, not a date: no parsing or formatting is done, so the caller supplies
        /// display-ready wording.
        /// </summary>
        public string DetailedDeadline
        {
            get
            {
                return _detailedDeadline;
            }

            set
            {
                if (_detailedDeadline != value)
                {
                    _detailedDeadline = value;
                    OnPropertyChanged("DetailedDeadline");
                }
            }
        }




        private string _shortDeadline = String.Empty;
        /// <summary>
        /// Not computed from DetailedDeadline. The two strings are set independently, and either
        /// can be empty while the other has text.
        /// </summary>
        public string ShortDeadline
        {
            get
            {
                return _shortDeadline;
            }

            set
            {
                if (_shortDeadline != value)
                {
                    _shortDeadline = value;
                    OnPropertyChanged("ShortDeadline");
                }
            }
        }






        /// <summary>
        /// All display parts start Collapsed, so nothing shows until the deal's data sets what is
        /// visible.
        /// </summary>
        private Visibility _dealVisibility = Visibility.Collapsed;

        
        /// <summary>
        /// Overall switch for the offer's display. Setting it does not touch the other visibility
        /// flags, each of which keeps its own value.
        /// </summary>
        public Visibility DealVisibility
        {
            get
            {
                return _dealVisibility;
            }

            // Unlike the text setters, the visibility setters raise PropertyChanged even when the
            // value is unchanged.
            set
            {
                // With no equality guard, assigning Collapsed while the field is already Collapsed
                // still raises PropertyChanged.
                _dealVisibility = value;
                OnPropertyChanged("DealVisibility");
            }
        }




        private Visibility _dealPriceVisibility = Visibility.Collapsed;
        /// <summary>
        /// Independent of OldPrice and NewPrice: empty prices do not collapse this flag, so a
        /// caller must set it to match them.
        /// </summary>
        public Visibility DealPriceVisibility
        {
            get
            {
                return _dealPriceVisibility;
            }

            set
            {               
                _dealPriceVisibility = value;                
                OnPropertyChanged("DealPriceVisibility");
            }
        }



        private Visibility _discountCanvasVisibility = Visibility.Collapsed;       
        /// <summary>
        /// The discount, download, web and video flags are not kept mutually exclusive here. Any
        /// combination, including all Visible, is stored as given.
        /// </summary>
        public Visibility DiscountCanvasVisibility
        {
            get
            {
                return _discountCanvasVisibility;
            }

            set
            {
                _discountCanvasVisibility = value;               
                OnPropertyChanged("DiscountCanvasVisibility");
            }
        }



        private Visibility _downloadCanvasVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed, like every other flag, so it stays hidden until a caller assigns
        /// Visible.
        /// </summary>
        public Visibility DownloadCanvasVisibility
        {
            get
            {
                return _downloadCanvasVisibility;
            }

            set
            {
                _downloadCanvasVisibility = value;
                OnPropertyChanged("DownloadCanvasVisibility");
            }
        }


      
        private Visibility _webCanvasVisibility = Visibility.Collapsed;

        /// <summary>
        /// Nothing here ties this flag to WebLink being non-empty.
        /// </summary>
        public Visibility WebCanvasVisibility
        {
            get
            {
                return _webCanvasVisibility;
            }

            set
            { 
                _webCanvasVisibility = value;
                OnPropertyChanged("WebCanvasVisibility");
            }
        }



        private Visibility _videoCanvasVisibility = Visibility.Collapsed;

        /// <summary>
        /// Assigned and notified without a guard, like the other canvas flags.
        /// </summary>
        public Visibility VideoCanvasVisibility
        {
            get
            {
                return _videoCanvasVisibility;
            }

            set
            {
                
                _videoCanvasVisibility = value;
                OnPropertyChanged("VideoCanvasVisibility");
            }
        }



        private Visibility _trialDealVisibility = Visibility.Collapsed;

        /// <summary>
        /// Separate from PercentageDownTrialTxt: the flag decides visibility and the text decides
        /// content.
        /// </summary>
        public Visibility TrialDealVisibility
        {
            get
            {
                return _trialDealVisibility;
            }

            set
            {                
                _trialDealVisibility = value;                
                OnPropertyChanged("TrialDealVisibility");
            }
        }






        private Visibility _classicDesignVisibility = Visibility.Collapsed;

        /// <summary>
        /// ClassicDesignVisibility and BannerDesignVisibility are independent, so both can be
        /// Visible or both Collapsed unless a caller sets them as a pair.
        /// </summary>
        public Visibility ClassicDesignVisibility
        {
            get
            {
                return _classicDesignVisibility;
            }

            set
            {
                _classicDesignVisibility = value;
                OnPropertyChanged("ClassicDesignVisibility");
            }
        }


        private Visibility _bannerDesignVisibility = Visibility.Collapsed;

        /// <summary>
        /// Showing this layout does not hide the classic one; a caller switching designs sets both
        /// flags.
        /// </summary>
        public Visibility BannerDesignVisibility
        {
            get
            {
                return _bannerDesignVisibility;
            }

            set
            {
                _bannerDesignVisibility = value;
                OnPropertyChanged("BannerDesignVisibility");
            }
        }


        

        

   
        private string _specialText = String.Empty;   
        /// <summary>
        /// String setter guarded by content equality, like the other text fields.
        /// </summary>
        public string SpecialText
        {
            get
            {
                return _specialText;
            }

            set
            {
                if (_specialText != value)
                {
                    _specialText = value;
                    OnPropertyChanged("SpecialText");
                }
            }
        }



        private string _appUniqueID = String.Empty;
        /// <summary>
        /// A string id kept apart from the int AppAvertisedID: neither is converted from or checked
        /// against the other here.
        /// </summary>
        public string AppUniqueID
        {
            get
            {
                return _appUniqueID;
            }

            set
            {
                if (_appUniqueID != value)
                {
                    _appUniqueID = value;
                    OnPropertyChanged("AppUniqueID");
                }
            }
        }


        private string _percentageDown = String.Empty;
        /// <summary>
        /// Held as preformatted text, with no number parsing or percent sign added, so the caller's
        /// string is shown as given.
        /// </summary>
        public string PercentageDown
        {
            get
            {
                return _percentageDown;
            }

            set
            {
                if (_percentageDown != value)
                {
                    _percentageDown = value;
                    OnPropertyChanged("PercentageDown");
                }
            }
        }


 

 

      
        private string _percentageDownTrialTxt = String.Empty;   
        /// <summary>
        /// Stored separately from PercentageDown, so a trial offer can show wording that differs
        /// from the plain percentage.
        /// </summary>
        public string PercentageDownTrialTxt
        {
            get
            {
                return _percentageDownTrialTxt;
            }

            set
            {
                if (_percentageDownTrialTxt != value)
                {
                    _percentageDownTrialTxt = value;
                    OnPropertyChanged("PercentageDownTrialTxt");
                }
            }
        }


        private string _title = String.Empty;
        /// <summary>
        /// Starts as String.Empty, so a bound title shows blank text before data arrives.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }



        private string _oldPrice = String.Empty;
        /// <summary>
        /// Prices are strings, so no arithmetic happens here, and PercentageDown is never computed
        /// from OldPrice and NewPrice.
        /// </summary>
        public string OldPrice
        {
            get
            {
                return _oldPrice;
            }

            set
            {
                if (_oldPrice != value)
                {
                    _oldPrice = value;
                    OnPropertyChanged("OldPrice");
                }
            }
        }




        private string _newPrice = String.Empty;
        /// <summary>
        /// Accepts any text, including an empty string, which a bound price field shows as blank.
        /// </summary>
        public string NewPrice
        {
            get
            {
                return _newPrice;
            }

            set
            {
                if (_newPrice != value)
                {
                    _newPrice = value;
                    OnPropertyChanged("NewPrice");
                }
            }
        }



        private string _webLink = String.Empty;
        /// <summary>
        /// The link text is not validated or parsed here. Any string, including an empty one, is
        /// stored and notified.
        /// </summary>
        public string WebLink
        {
            get
            {
                return _webLink;
            }

            set
            {
                if (_webLink != value)
                {
                 
                    
                    _webLink = value;
                    OnPropertyChanged("WebLink");
                }
            }
        }

       
        /// <summary>
        /// Starting Collapsed means HideIfHighlighted reads Visible before Highlighted is first
        /// assigned.
        /// </summary>
        private Visibility _highlighted = Visibility.Collapsed;
        /// <summary>
        /// Drives HideIfHighlighted as well. Setting this does not notify HideIfHighlighted, so a
        /// binding to that property refreshes only when its own setter runs.
        /// </summary>
        public Visibility Highlighted
        {
            get
            {
                return _highlighted;
            }

            set
            {             
                _highlighted = value;
                OnPropertyChanged("Highlighted");
            }
        }



        /// <summary>
        /// Never initialized, so it holds default(Visibility). The getter does not read it.
        /// </summary>
        private Visibility _hideIfHighlighted;
        /// <summary>
        /// Always derived as the inverse of Highlighted: Visible gives Collapsed, and Collapsed
        /// gives Visible.
        /// </summary>
        public Visibility HideIfHighlighted
        {
            get
            {
                // Computed on every read. For example, with Highlighted set to Visible this
                // returns Collapsed, and with Highlighted Collapsed it returns Visible.
                return Highlighted == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }

            // The stored value is never read back, because the getter ignores it. Assigning any
            // value here serves only to raise the change notification.
            set
            {               
                _hideIfHighlighted = value;
                OnPropertyChanged("HideIfHighlighted");              
            }
        }


        private string _highlightedImgSource = String.Empty;
        /// <summary>
        /// Picks the spotlight image from the device's current region, not from the stored field.
        /// Region "FR" gets the French image and every other region gets the English one.
        /// </summary>
        public string HighlightedImgSource
        {
            get
            {
                // The region is read again on each get, and the comparison is ordinal and
                // case-sensitive against the uppercase ISO code. For example, a device in region
                // "BE" gets the English image even if its language is French.
                return RegionInfo.CurrentRegion.TwoLetterISORegionName.Equals("FR") ? "/SyreVexSDKWP8;component/Content/Images/SpotlightFR.png" : "/SyreVexSDKWP8;component/Content/Images/SpotlightEN.png";
            }

            // The value assigned here is not returned by the getter. It only triggers a
            // notification when it differs from the last assigned value.
            set
            {
                // Content equality guard: reassigning the last string raises nothing, even though
                // the getter result might differ after a region change.
                if (_highlightedImgSource != value)
                {
                    _highlightedImgSource = value;
                    OnPropertyChanged("HighlightedImgSource");
                }
            }
        }

        #endregion
    }
}
