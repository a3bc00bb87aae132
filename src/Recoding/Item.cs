/*
 * Holds one recoding item: a query inherited from BaseItem, a target value and a colour. The
 * target value is kept twice. TargetValue_Model is the bound copy, and its edits go through a
 * ProcCallCombiner that later sets TargetValue. TargetValue is the committed copy; setting it
 * raises TargetValueChanged and copies the value back to the model side. Both paths stop on equal
 * values, so neither one echoes the other in a loop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Teldetix;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Recoding
{
    class Item : BaseItem
    {
        /// <summary>
        /// Committed value; a change raises TargetValueChanged.
        /// </summary>
        private string _targetValue;
        /// <summary>
        /// Bound copy; it can run ahead of _targetValue until the combined call applies it.
        /// </summary>
        private string _targetValue_Model;
        private bool _targetValuesCrossing;
        /// <summary>
        /// One combiner per item, so repeated model edits on the same item go through the same
        /// instance.
        /// </summary>
        private readonly ProcCallCombiner _procCallCombiner_TargetValue = new ProcCallCombiner();

        public Item(IRecodingAndWeightingEngine recodingEngine)
            : base(recodingEngine)
        {}

        /// <summary>
        /// The setter casts to ItemSkeleton, so a skeleton of any other type throws
        /// InvalidCastException.
        /// </summary>
        public override BaseItemSkeleton Skeleton
        {
            get {
                return new ItemSkeleton { Query = Query, TargetValue = TargetValue, Color = Color };
            }
            set
            {
                Query = value.Query;
                TargetValue = ((ItemSkeleton)value).TargetValue;
                Color = value.Color;
            }
        }

        public string TargetValue
        {
            get { return _targetValue; }
            set
            {
                if (_targetValue == value)
                    return;
                
                _targetValue = value;
        
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    if (TargetValueChanged != null)
                        TargetValueChanged(this);

                    // The copies differ only when TargetValue was set directly; on the model path
                    // the model copy already holds this value, so no duplicate notification is
                    // raised here.
                    if (_targetValue_Model != _targetValue)
                    {
                        _targetValue_Model = _targetValue;
                        NotifyPropertyChanged("TargetValue_Model");
                    }
                });
            }
        }

        public string TargetValue_Model
        {
            get { return _targetValue_Model; }
            set
            {
                if (_targetValue_Model == value)
                    return;
                
                _targetValue_Model = value;
                // The lambda reads _targetValue_Model when it runs, not when it is queued, so
                // rapid edits "a" then "ab" apply "ab".
                Action proc = () =>
                {
                    TargetValue = _targetValue_Model;
                    NotifyPropertyChanged("TargetValue_Model");
                };
                _procCallCombiner_TargetValue.ProcExecInMainThreadSafe(proc, TimeSpan.FromMilliseconds(Timeout));
            }
        }

        public event Action<Item> TargetValueChanged;

        public bool TargetValuesCrossing
        {
            get { return _targetValuesCrossing; }
            set
            {
                if (_targetValuesCrossing == value)
                    return;
                _targetValuesCrossing = value;
                NotifyPropertyChanged("TargetValuesCrossing");
            }
        }
    }
}
