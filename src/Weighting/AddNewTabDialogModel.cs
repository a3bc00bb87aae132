/*
 * Dialog model for adding a weighting column. It extends Rename with a choice between creating a
 * new column and picking an existing raw-data column. Every setter stores the value and raises
 * PropertyChanged without an equality check. Weighting Main fills the model before Show and reads
 * it in its Finished handler.
 */
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Weighting
{
    class AddNewTabDialogModel : Rename
    {
        bool _dialogSelectAlreadyExisted;
        /// <summary>
        /// Weighting Main resets this and DialogCreateNew to false before each show. If both are
        /// true, DialogCreateNew is tested first and wins.
        /// </summary>
        public bool DialogSelectAlreadyExisted
        {
            get { return _dialogSelectAlreadyExisted; }
            set
            {
                _dialogSelectAlreadyExisted = value;
                NotifyPropertyChanged("DialogSelectAlreadyExisted");
            }
        }

        bool _dialogCreateNew;
        public bool DialogCreateNew
        {
            get { return _dialogCreateNew; }
            set
            {
                _dialogCreateNew = value;
                NotifyPropertyChanged("DialogCreateNew");
            }
        }

        string[] _existedColumns;
        /// <summary>
        /// Weighting Main fills this with an empty string first, then the raw-data column titles.
        /// </summary>
        public string[] ExistedColumns
        {
            get { return _existedColumns; }
            set
            {
                _existedColumns = value;
                NotifyPropertyChanged("ExistedColumns");
            }
        }

        string _selectedColumn;
        public string SelectedColumn
        {
            get { return _selectedColumn; }
            set {
                _selectedColumn = value;
                NotifyPropertyChanged("SelectedColumn");
            }
        }
    }
}
