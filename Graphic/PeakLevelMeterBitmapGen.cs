/*
 * Renders a vertical level meter into a bitmap. SetValue converts an amplitude to a dB-scaled
 * level and raises the bar and a peak marker. Each DrawBitmap call first lowers both by the time
 * elapsed since the previous call, then repaints the whole image. The bar and the peak each stay
 * up for a hold time after they were last raised, then fall linearly. A lock object guards the
 * level fields that SetValue and the drawing path share. Init must run before SetValue or
 * DrawBitmap, and GetBitmap hands out the image that DrawBitmap repaints in place.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

namespace Graphic {
    public class PeakLevelMeterBitmapGen : IDisposable {
        /// <summary>
        /// Passed to Color.FromArgb, so the top byte is alpha; this translucent shade is laid over
        /// the unlit part of the gradient.
        /// </summary>
        public static int RGB_BACKCOLOR = unchecked( (int)0xA8000000 );
        /// <summary>
        /// Opaque colour of the 3-pixel peak marker.
        /// </summary>
        private static int RGB_PEAK = unchecked( (int)0xFFFF8800 );
        /// <summary>
        /// 今は[-1, 1]しか対応してません、たぶん
        /// </summary>
        private static float MAX_VALUE = 2.0f;

        /// <summary>
        /// Lock shared by SetValue, DrawBitmap and internalApplyDecay; Init creates a new one and
        /// Term sets it to null.
        /// </summary>
        private object syncObj = null;
        private Bitmap bitmap;

        private double dBmin;		/* 最小値 dB */
        private double threshold;	/* 緑〜黄色の閾値 [0〜1(右端)] */

        private double value;		/* 現在値 [0〜1(右端)] */
        private double decay;		/* 現在値が0になるまでの時間[s] */
        private double hold;		/* ピークホールド時間[s] */
        /// <summary>
        /// Seconds since value was last raised. SetValue resets it, internalApplyDecay advances it,
        /// and the bar falls only after it exceeds hold.
        /// </summary>
        private double holdCounter;

        private double peakValue;	/* ピーク値 [0〜1(右端)] */
        private double peakDecay;	/* ピーク値が0になるまでの時間[s] */
        private double peakHold;	/* ピークホールド時間[s] */
        /// <summary>
        /// Same role for peakValue, measured against peakHold.
        /// </summary>
        private double peakHoldCounter;

        private double oldTime;		/* 前回の更新時の時刻[ms] */

        /// <summary>
        /// Defaults: a 48 dB range, a gradient that turns from yellow to red at 80% of the height,
        /// a bar that empties in 1 s after a 0.1 s hold, and a peak that empties in 3 s after a 0.7
        /// s hold.
        /// </summary>
        public PeakLevelMeterBitmapGen( int _width ,int _height) {
            dBmin = -48.0;
            threshold = 0.80;

            value = 0;
            decay = 1.0;
            hold = 0.1;
            holdCounter = 0.0;

            peakValue = 0;
            peakDecay = 3.0;
            peakHold = 0.7;
            peakHoldCounter = 0.0;

            oldTime = Environment.TickCount;

            // Drawn once the thresholds are set.
            Init( _width, _height );
        }

        private void Destroy() {
            Term();
        }

        /// <summary>
        /// Releases any previous bitmap, then creates the lock and a bitmap of the given size and
        /// draws it once. Any exception, such as a zero width or height rejected by Bitmap, makes
        /// it return false.
        /// </summary>
        public bool Init( int _width, int _height ) {
            bool result = false;
            try {
                Term();

                syncObj = new object();

                bitmap = new Bitmap( _width, _height );

                this.DrawBitmap();

                result = true;
            } catch ( Exception ) {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Disposes the bitmap, including one a caller got from GetBitmap, and drops the lock
        /// object; Init must run again before the other calls.
        /// </summary>
        public bool Term() {
            if ( bitmap != null ) {
                bitmap.Dispose();
                bitmap = null;
            }

            if ( syncObj != null ) {
                IDisposable disposable = syncObj as IDisposable;
                if ( disposable != null ) disposable.Dispose();
                syncObj = null;
            }
            return true;
        }

        /// <summary>
        /// データ更新
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public bool SetValue( float _value ) {
            Monitor.Enter( syncObj );
            // An input of 0 gives log10(0) = negative infinity, which internalAmplitudeToLevel
            // clamps to 0.
            double new_value = internalAmplitudeToLevel( (double)_value / MAX_VALUE );
            // Only raises the levels: a louder input lifts the bar or peak and restarts its hold
            // time, a quieter one changes nothing, and the fall happens later in
            // internalApplyDecay.
            if ( value < new_value ) {
                value = new_value;
                holdCounter = 0.0;
            }
            if ( peakValue < new_value ) {
                peakValue = new_value;
                peakHoldCounter = 0.0;
            }
            Monitor.Exit( syncObj );
            return true;
        }

        /// <summary>
        /// Applies the decay first, so each call is also the meter's time step. It then paints
        /// three layers in order: the full gradient, a translucent cover from the top down to the
        /// bar, and the peak marker.
        /// </summary>
        public bool DrawBitmap() {
            bool result = false;
            Graphics g = null;
            try {
                this.internalApplyDecay();

                g = Graphics.FromImage( bitmap );
                {
                    // 背景
                    {
                        // Example: height 100 with threshold 0.8 gives a red-to-yellow band 19
                        // rows tall at the top (100 × 0.19999… truncates to 19) and an 80-row
                        // yellow-to-green band below it. LinearGradientMode.Vertical puts the
                        // first colour at the top of each rectangle.
                        int lowerBandHeight = (int)( bitmap.Height * threshold );
                        int restHeight = (int)( bitmap.Height * ( 1.0 - threshold ) );
                        Rectangle rect1;
                        Rectangle rect2;
                        // If either band truncates to 0 pixels, as with height 4 where 4 × 0.2
                        // rounds down to 0, nothing is drawn and false is returned, after the
                        // decay has already been applied.
                        if ( ( bitmap.Width != 0 && restHeight != 0 ) && ( bitmap.Width != 0 && lowerBandHeight != 0 ) ) {
                            rect1 = new Rectangle( 0, (int)( bitmap.Height * ( 1.0 - threshold ) ), bitmap.Width, (int)( bitmap.Height * ( threshold ) ) );
                            rect2 = new Rectangle( 0, 0, bitmap.Width, (int)( bitmap.Height * ( 1.0 - threshold ) ) );

                            LinearGradientBrush linearBrush1 = new LinearGradientBrush( rect1, Color.Yellow, Color.Green, LinearGradientMode.Vertical );
                            LinearGradientBrush linearBrush2 = new LinearGradientBrush( rect2, Color.Red, Color.Yellow, LinearGradientMode.Vertical );
                            g.FillRectangle( linearBrush1, rect1 );
                            g.FillRectangle( linearBrush2, rect2 );
                            linearBrush1.Dispose();
                            linearBrush1 = null;
                            linearBrush2.Dispose();
                            linearBrush2 = null;
                        } else {
                            g.Dispose();
                            return false;
                        }
                    }

                    // フェーダー
                    {
                        Brush brush = new SolidBrush( Color.FromArgb( RGB_BACKCOLOR ) );
                        Monitor.Enter( syncObj );
                        // Example: height 100 and value 0.875 give target 87, so the top 13 rows
                        // are covered and the lit bar shows 87 rows.
                        int target = (int)( bitmap.Height * value );
                        Monitor.Exit( syncObj );
                        g.FillRectangle( brush, 0, 0, bitmap.Width, bitmap.Height - target );
                        brush.Dispose();
                        brush = null;
                    }

                    // 値ホールド
                    {
                        Brush brush = new SolidBrush( Color.FromArgb( RGB_PEAK ) );
                        Monitor.Enter( syncObj );
                        // The marker's top edge sits target rows above the bottom; at peakValue 0
                        // it starts at y = height, below the image.
                        int target = (int)( bitmap.Height * peakValue );
                        Monitor.Exit( syncObj );
                        g.FillRectangle( brush, 0, bitmap.Height - target, bitmap.Width, 3 );
                        brush.Dispose();
                        brush = null;
                    }
                    g.Dispose();
                    g = null;
                }

                result = true;
            } catch ( Exception ) {
                if ( g != null ) g.Dispose();
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the instance this object owns. Init replaces it and Term disposes it, so callers
        /// should fetch it again after either call.
        /// </summary>
        public Bitmap GetBitmap() {
            return bitmap;
        }

        /***********************************************************************
        機能：valueとpeakValueを経過時間に応じて減らし、oldTimeとholdCounterを更新する。
        
        DrawBitmap()の描画の直前に呼ばれる。
        ***********************************************************************/
        private bool internalApplyDecay() {
            bool result = false;
            try {
                double dif;
                double time = Environment.TickCount;
                // Seconds since the last call; TickCount is in milliseconds and the int difference
                // stays right when it wraps. SetValue raises the levels under the same lock.
                double t = (double)unchecked( (int)time - (int)oldTime ) / 1000;
                Monitor.Enter( syncObj );
                holdCounter += t;
                // Once past its hold time, each level drops by elapsed seconds divided by its
                // decay time and is clamped at 0. Example: at 20 calls per second t is 0.05, so a
                // full bar loses 0.05 per call and empties in one second.
                if ( holdCounter > hold ) {
                    double div = t / decay;
                    double v = value - div;
                    value = v > 0.0 ? v : 0.0;
                }

                peakHoldCounter += t;
                if ( peakHoldCounter > peakHold ) {
                    dif = t / peakDecay;
                    double pV = peakValue - dif;
                    peakValue = pV > 0.0 ? pV : 0.0;
                }
                Monitor.Exit( syncObj );

                oldTime = time;
                result = true;
            } catch ( Exception ) {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Computes 1 + 20·log10|a| / 48 with the default floor, clamped below at 0 but not above.
        /// Amplitude 1 gives 1.0, 0.5 gives about 0.875, anything at or below -48 dB gives 0, and
        /// amplitudes above 1 give values above 1.
        /// </summary>
        private double internalAmplitudeToLevel( double amplitude ) {
            double dB = ( Math.Log10( Math.Abs( amplitude ) ) - Math.Log10( Math.Abs( 1.0 ) ) ) * 20.0;
            double t = Math.Abs( dBmin );
            double result = ( t + dB ) / t;
            return result < 0.0 ? 0.0 : result;
        }

        #region IDisposable メンバ

        /// <summary>
        /// Both Dispose paths end in Term; the disposing flag only gates that call.
        /// </summary>
        protected virtual void Dispose( bool disposing ) {
            if ( disposing ) {
                Term();
                // Free, release, or resetmanaged resources.
            }
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        #endregion
    }
}
