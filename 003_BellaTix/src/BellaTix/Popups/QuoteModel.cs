/*
 * Holds the popup's bid price, offer price and buy/sell text brushes, and reports changes through
 * INotifyPropertyChanged. Subscribers are kept in one untyped field that is updated with
 * Delegate.Combine and Delegate.Remove. Each property setter stores its value and then raises
 * PropertyChanged with that property's name. Setters never compare the old and new values, so
 * every assignment notifies, even when the value is unchanged.
 */
namespace BellaTix.Popups {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using System.Windows.Media;
    using BellaTix.Constant;
    
    
    internal class QuoteModel : object, INotifyPropertyChanged {
        
        /// <summary>
        /// Holds the combined PropertyChangedEventHandler. Null means there are no subscribers, and
        /// Delegate.Remove returns null once the last subscriber is removed.
        /// </summary>
        private object propertyChangedHandler;
        
        /// <summary>
        /// Backing field for BidPrice. Writing it directly skips the notification, and the getter's
        /// cast throws if the field holds anything other than a string or null.
        /// </summary>
        public object BidPriceValue;
        
        public object OfferPriceValue;
        
        private object buyTextColor;
        
        private object sellTextColor;
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                this.propertyChangedHandler = Delegate.Combine(((Delegate)(this.propertyChangedHandler)), value);
            }
            remove {
                this.propertyChangedHandler = Delegate.Remove(((Delegate)(this.propertyChangedHandler)), value);
            }
        }
        
        public string BidPrice {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.BidPriceValue));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.BidPriceValue = value;
                // Copying the handler to a local before the null check means an unsubscribe that
                // happens between the check and the call cannot cause a call on null.
                object handler = this.propertyChangedHandler;
                if ((handler != null)) {
                    ((PropertyChangedEventHandler)(handler))(this, new PropertyChangedEventArgs(@"BidPrice"));
                }
            }
        }
        
        public string OfferPrice {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.OfferPriceValue));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.OfferPriceValue = value;
                object handler = this.propertyChangedHandler;
                if ((handler != null)) {
                    ((PropertyChangedEventHandler)(handler))(this, new PropertyChangedEventArgs(@"OfferPrice"));
                }
            }
        }
        
        public System.Windows.Media.SolidColorBrush BuyTextColor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.SolidColorBrush)(this.buyTextColor));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.buyTextColor = value;
                object handler = this.propertyChangedHandler;
                if ((handler != null)) {
                    ((PropertyChangedEventHandler)(handler))(this, new PropertyChangedEventArgs(@"BuyTextColor"));
                }
            }
        }
        
        public System.Windows.Media.SolidColorBrush SellTextColor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.SolidColorBrush)(this.sellTextColor));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.sellTextColor = value;
                object handler = this.propertyChangedHandler;
                if ((handler != null)) {
                    ((PropertyChangedEventHandler)(handler))(this, new PropertyChangedEventArgs(@"SellTextColor"));
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuoteModel() {
            // No one can subscribe before the constructor finishes, so these assignments raise no
            // events. The model starts with "0" for both prices, red buy text and green sell text.
            this.BidPrice = @"0";
            this.OfferPrice = @"0";
            this.BuyTextColor = (SolidColorBrush)INBKLineConstant.RedBrush;
            this.SellTextColor = (SolidColorBrush)INBKLineConstant.GreenBrush;
        }
    }
}
