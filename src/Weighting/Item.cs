/*
 * Holds one weighting row whose weighted N and weighting factor stay consistent with the row's
 * Count, so that weighted N equals factor times Count. Whichever of the two the user edited last,
 * tracked by _weightingFactorWasChangedLast, stays fixed. The other is recomputed both when a
 * value is typed and when ResultChanged reports a new Count. Each number has a text twin, the
 * _Model properties, which is stored at once and parsed later through a ProcCallCombiner. The
 * numeric setters write formatted text back only when the text no longer means the same number,
 * and Skeleton captures and restores this state.
 */
using System;
using System.Drawing;
using Teldetix.Ntable.RecodingAndWeighting;
using Teldetix.Utils;
using Color = System.Windows.Media.Color;

namespace Teldetix.Ntable.Weighting
{
    internal class Item : BaseItem
    {
        /// <summary>
        /// True when the factor drives and weighted N is derived; false when weighted N drives. Set
        /// by the two text setters and by Skeleton.
        /// </summary>
        private bool _weightingFactorWasChangedLast;
        private double? _weightedN;
        private string _weightedN_Model;
        private double? _weightingFactor;
        private string _weightingFactor_Model;
        /// <summary>
        /// There is one combiner per text property, so the parses of the two fields are scheduled
        /// separately.
        /// </summary>
        private readonly ProcCallCombiner _procCallCombiner_WeightedN = new ProcCallCombiner();
        private readonly ProcCallCombiner _procCallCombiner_WeightingFactor = new ProcCallCombiner();

        /// <summary>
        /// Subscribing here keeps the derived value in step with Count for the item's lifetime.
        /// </summary>
        public Item(IRecodingAndWeightingEngine recodingEngine) : base(recodingEngine) { ResultChanged += Item_ResultChanged; }

        public override BaseItemSkeleton Skeleton
        {
            get 
            { 
                return new ItemSkeleton
                           {
                               Query = Query,
                               WeightingFactorWasChangedLast = _weightingFactorWasChangedLast,
                               WeightedN = WeightedN,
                               WeightingFactor = WeightingFactor,
                               Color = Color,
                           }; 
            }
            // The flag is restored before the two values so their setters derive in the saved
            // direction. The cast throws InvalidCastException for any skeleton that is not an
            // ItemSkeleton.
            set 
            { 
                Query                         = value.Query;
                var itemSkeleton              = (ItemSkeleton)value;
                _weightingFactorWasChangedLast                    = itemSkeleton.WeightingFactorWasChangedLast;
                WeightedN                     = itemSkeleton.WeightedN;
                WeightingFactor               = itemSkeleton.WeightingFactor;
                Color = value.Color;
            }
        }

        

        /// <summary>
        /// Recomputes the derived side from the new Count. With the factor driving at 0.5 and Count
        /// 120, weighted N becomes 60. With weighted N driving at 60 and Count 0, the factor
        /// becomes null instead of an infinite value.
        /// </summary>
        private void Item_ResultChanged(BaseItem item)
        {
            if(_weightingFactorWasChangedLast)
            {
                WeightedN = Count == null ? null : _weightingFactor * Count;
            }
            else
            {
                WeightingFactor = Count == null || Count == 0 ? null : _weightedN / Count;
            }

            if (WeightedNChanged != null)
                WeightedNChanged(this);
            NotifyPropertyChanged("IsWeightedNCorrect");
            NotifyPropertyChanged("IsWeightFactorCorrect");
        }

        public double? WeightedN { 
            get { return _weightedN; }
            private set
            {
                    AddIn.ExecIfPossibleSafeNoMessages(
                        () =>
                            {
                                // Differences below 0.0001 count as no change, so no event or
                                // notification is raised.
                                if (EqualsDoubleDouble(_weightedN, value))
                                    return;

                                _weightedN = value;
                                // This runs only when weighted N drives. When the factor drives,
                                // this value was itself derived from the factor and must not
                                // overwrite it.
                                if(!_weightingFactorWasChangedLast)
                                    WeightingFactor =  Count == null || Count == 0 ? null : _weightedN/Count;

                                if (WeightedNChanged != null)
                                    WeightedNChanged(this);
                                // Keeps the user's text when it already means this value, so "60"
                                // is not replaced by "60.0000". Text that fails to parse also
                                // counts as equal to a null value, so invalid input stays visible.
                                if(!EqualsDoubleString(_weightedN, _weightedN_Model))
                                {
                                    _weightedN_Model = DoubleToString(_weightedN);
                                    NotifyPropertyChanged("WeightedN_Model");
                                }
                                NotifyPropertyChanged("IsWeightedNCorrect");
                            });
            } 
        }

        public bool IsWeightedNCorrect 
        { 
            get
            {
                // Blank text is acceptable; non-blank text is correct only while the parsed
                // WeightedN is non-null.
                return WeightedN_Model.IsNullOrWhiteSpace()|| WeightedN != null;
            } 
        }

        public string WeightedN_Model 
        { 
            get { return _weightedN_Model; }
            set
            {
                AddIn.ExecIfPossibleSafeNoMessages(() => 
                    {
                        // The flag is set before the equality check, so even re-entering the same
                        // text makes weighted N the driver.
                        _weightingFactorWasChangedLast = false;
                        // Text that compares equal numerically, such as "0.5" and "0.50", is not
                        // stored, and the earlier text stays in place.
                        if (EqualsStringString(_weightedN_Model, value))
                            return;

                        _weightedN_Model = value;

                        // Parsing runs later through the combiner with a span of Timeout
                        // milliseconds. Unparsable text yields null, which then clears the factor
                        // while weighted N drives.
                        Action call = () => 
                        {
                            WeightedN = StringToDouble(_weightedN_Model);

                            NotifyPropertyChanged("WeightedN_Model");
                            NotifyPropertyChanged("IsWeightedNCorrect");
                        };

                        _procCallCombiner_WeightedN.ProcExecInMainThreadSafe(call, TimeSpan.FromMilliseconds(Timeout));
                    }); 
            }
        }

        public event Action<Item> WeightedNChanged;

        public double? WeightingFactor 
        { 
            get
            {
                return _weightingFactor;
            }
            private set
            {
                AddIn.ExecIfPossibleSafeNoMessages(
                    () =>
                        {
                            if (EqualsDoubleDouble(_weightingFactor, value))
                                return;

                            _weightingFactor = value;
                            // Only the next line depends on the flag; the text sync and
                            // notification below run on every change. When the factor drives,
                            // WeightedN follows, and the WeightedN setter does not recompute the
                            // factor back because the flag is true.
                            if (_weightingFactorWasChangedLast)
                                WeightedN = Count == null ? null : _weightingFactor * Count;
                                if (!EqualsDoubleString(_weightingFactor, _weightingFactor_Model))
                                {
                                    _weightingFactor_Model = DoubleToString(_weightingFactor);
                                    NotifyPropertyChanged("WeightingFactor_Model");
                                }
                                NotifyPropertyChanged("IsWeightFactorCorrect");
                        });
            } 
        }

        public bool IsWeightFactorCorrect
        {
            get { return WeightingFactor_Model.IsNullOrWhiteSpace() || WeightingFactor != null; }
        }

        public string WeightingFactor_Model 
        { 
            get { return _weightingFactor_Model; }
            set 
            {
                AddIn.ExecIfPossibleSafeNoMessages(()=>
                    {
                        // Mirrors WeightedN_Model: the factor is marked as driver before the
                        // equality check.
                        _weightingFactorWasChangedLast = true;
                        if (EqualsStringString(_weightingFactor_Model, value))
                            return;

                        _weightingFactor_Model = value;

                        Action call = () => 
                            {
                                WeightingFactor = StringToDouble(_weightingFactor_Model);
                                NotifyPropertyChanged("WeightingFactor_Model");
                                NotifyPropertyChanged("IsWeightFactorCorrect");
                            };

                        _procCallCombiner_WeightingFactor.ProcExecInMainThreadSafe(call, TimeSpan.FromMilliseconds(Timeout));

                    });
            }
        }

        private static double? StringToDouble(string value)
        {
            var parser = new DecimalValueParser(value);
            // Any result other than Wrong is taken as a value.
            if (parser.Success == DecimalValueParser.Result.Wrong)
                return null;
            return parser.Value;
        }

        private static bool EqualsDoubleDouble(double? value1, double? value2)
        {
            if (value1 == null && value2 == null)
                return true;
            if (value1 == null || value2 == null)
                return false;
            // The absolute tolerance of 1e-4 matches the four decimals DoubleToString writes, so
            // 0.25 and 0.25004 compare equal.
            return Math.Abs(value1.Value - value2.Value) < Math.Pow(10, -4);
        }

        private bool EqualsDoubleString(double? value1, string value2)
        {
            if (value1 == null && value2==null) return true;
            var value2inD = StringToDouble(value2);
            // A null value with text "abc" means no number on both sides, so the two are equal.
            if (value1==null && value2inD==null) return true;
            if (value1 == null || value2 == null) return false;
            return EqualsDoubleDouble(value1, value2inD);
        }

        private bool EqualsStringString(string value1, string value2)
        {
            // Identical strings return early before any parsing; two different unparsable strings
            // are treated as different.
            if (value1 == value2) return true;
            if (value1 == null && value2 == null) return true;
            if (value1 == null || value2 == null) return false;
            var value1inD = StringToDouble(value1);
            var value2inD = StringToDouble(value2);
            if (value1inD == null || value2inD == null) return false;
            return EqualsDoubleDouble(value1inD, value2inD);
        }

        /// <summary>
        /// Writes four fixed decimals in the current culture, so 0.25 becomes "0.2500"; null stays
        /// null.
        /// </summary>
        private static string DoubleToString(double? value) { return value == null ? null : value.Value.ToString("F4"); }
    }
}
