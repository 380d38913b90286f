using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace EspressivoMaster.Model
{
	/// <summary>
	/// DynamicCouplerDataGrid represents a sinlge row
	/// </summary>
	public class DynamicCouplerDataGrid : INotifyPropertyChanged, IDataErrorInfo, ICloneable
	{
		/// <summary>
		/// Keys are the validated property names, each held at most once. An entry is added when
		/// that field fails and removed the next time it passes, so HasErrors stays true while any
		/// field is out of range.
		/// </summary>
		private Dictionary<string, string> _errors = new Dictionary<string, string>();
		private bool _isCouplingCorrect;

		/// <summary>
		/// Always null, so no row-level message is reported; only the per-property indexer reports
		/// errors.
		/// </summary>
		public string Error { get { return null; } }

		private string _coupleCtrl;
		private string _coupleSrc;
		private string _coupleDst;
		private string _coupleCpy;
		private string _coupleThres;
		private string _coupleTrans;
		private string _coupleVel;
		private string _comment;
		private bool isAddAllowed;

		/// <summary>
		/// Occurs when changing a property.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public event PropertyChangedEventHandler CoupleCorrectChanged;

		/// <summary>
		/// DynamicCouplerDataGrid constructor
		/// </summary>
		public DynamicCouplerDataGrid()
		{
			dgCoupleCtrl = "0";
			dgCoupleSrc = "1";
			dgCoupleDst = "2";
			dgCoupleCpy = "C";
			dgCoupleThres = "0";
			dgCoupleTrans = "0";
			dgCoupleVelocity = "128";
			// One flag per set, eight in all, each starting true. checkCorrect ANDs all eight
			// flags.
			_isCorrect = new List<bool>();
			for (int i = 0; i < 8; i++)
			{
				_isCorrect.Add(true);
			}

			// Starts false even though all eight flags are true, and stays so until checkCorrect
			// is first called.
			IsCouplingCorrect = false;
			dgComment = "---";
			isAddAllowed = true;
		}

		public Object Clone()
		{
			// The clone gets its own copies of the _errors dictionary and the _isCorrect list, and
			// no event subscribers.
			DynamicCouplerDataGrid dgC = (DynamicCouplerDataGrid)this.MemberwiseClone();
			dgC._errors = new Dictionary<string, string>(_errors);
			dgC._isCorrect = new List<bool>(_isCorrect);
			dgC.PropertyChanged = null;
			dgC.CoupleCorrectChanged = null;
			return dgC;
		}
		public bool HasErrors
		{
			get { return _errors.Count > 0; }
		}

		/// <summary>
		/// Property holding the correctness state of the coupler
		/// </summary>
		public bool IsCorrect
		{
			// Shares its backing field with IsCouplingCorrect. This setter raises only on a real
			// change and only under the name "IsCorrect".
			get { return _isCouplingCorrect; }
			set
			{
				if (_isCouplingCorrect != value)
				{
					_isCouplingCorrect = value;
					OnPropertyChanged("IsCorrect");
				}
			}
		}

		/// <summary>
		/// Checks properties of DynamicCouplerDataGrid in case of change
		/// </summary>
		/// <param name="propertyName">Name of the checked properhy</param>
		/// <returns>error message - if error, otherwise null</returns>
		public string this[string propertyName]
		{
			get
			{
				// Besides returning the message, each case updates _errors and may raise
				// PropertyChanged under names that are not real properties ("Error removed", "...
				// Correct"). Listeners keyed on those names depend on the exact strings.
				int number = 0;
				string error = "";
				switch (propertyName)
				{
					case "dgCoupleCtrl":
						error = "dgCoupleCtrl error";
						try
						{
							number = Int32.Parse(_coupleCtrl);
						}
						catch
						{
							// Text that is empty, null, not an integer or outside the Int32 range
							// throws in Parse, and the throw counts as a validation failure.
							if (!_errors.ContainsKey("dgCoupleCtrl")) _errors.Add("dgCoupleCtrl", error);
							return error;
						}
						// Control accepts -127..127 inclusive.
						if (number < -127 || number > 127)
						{
							if (!_errors.ContainsKey("dgCoupleCtrl")) _errors.Add("dgCoupleCtrl", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleCtrl"))
							{
								_errors.Remove("dgCoupleCtrl");
								OnPropertyChanged("Error removed");
							}
							else
							{
								// "Correct" is announced only when no field of the row has an
								// error, including fields other than this one.
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleCtrl Correct");
								}
							}
							return null;
						}
					case "dgCoupleSrc":
						error = "dgCoupleSrc error";
						try
						{
							number = Int32.Parse(_coupleSrc);
						}
						catch
						{
							if (!_errors.ContainsKey("dgCoupleSrc")) _errors.Add("dgCoupleSrc", error);
							return error;
						}
						// Source channel accepts 1..16. Destination below also accepts 0.
						if (number < 1 || number > 16)
						{
							if (!_errors.ContainsKey("dgCoupleSrc")) _errors.Add("dgCoupleSrc", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleSrc"))
							{
								_errors.Remove("dgCoupleSrc");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleSrc Correct");
								}
							}
							return null;
						}
					case "dgCoupleDst":
						error = "dgCoupleDst error";
						try
						{
							number = Int32.Parse(_coupleDst);
						}
						catch
						{
							if (!_errors.ContainsKey("dgCoupleDst")) _errors.Add("dgCoupleDst", error);
							return error;
						}
						if (number < 0 || number > 16)
						{
							if (!_errors.ContainsKey("dgCoupleDst")) _errors.Add("dgCoupleDst", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleDst"))
							{
								_errors.Remove("dgCoupleDst");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleDst Correct");
								}
							}
							return null;
						}
					case "dgCoupleCpy":
						error = "dgCoupleCpy error";
						// The comparison is case-sensitive, but the setter upper-cases its input,
						// so "s" is stored as "S" and passes. A null value makes ToUpper throw;
						// the setter's catch stores null, which fails here.
						if (_coupleCpy != "S" && _coupleCpy != "C")
						{
							if (!_errors.ContainsKey("dgCoupleCpy")) _errors.Add("dgCoupleCpy", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleCpy"))
							{
								_errors.Remove("dgCoupleCpy");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleCpy Correct");
								}
							}
							return null;
						}

					case "dgCoupleThres":
						error = "Der Receive-Kanal muss zwischen 1-16 liegen!";
						try
						{
							number = Int32.Parse(_coupleThres);
						}
						catch
						{
							if (!_errors.ContainsKey("dgCoupleThres")) _errors.Add("dgCoupleThres", error);
							return error;
						}
						if (number < 0 || number > 127)
						{
							if (!_errors.ContainsKey("dgCoupleThres")) _errors.Add("dgCoupleThres", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleThres"))
							{
								_errors.Remove("dgCoupleThres");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleThres Correct");
								}
							}
							return null;
						}
					case "dgCoupleTrans":
						error = "dgCoupleTrans error";
						try
						{
							number = Int32.Parse(_coupleTrans);
						}
						catch
						{
							if (!_errors.ContainsKey("dgCoupleTrans")) _errors.Add("dgCoupleTrans", error);
							return error;
						}
						if (number < -127 || number > 127)
						{
							if (!_errors.ContainsKey("dgCoupleTrans")) _errors.Add("dgCoupleTrans", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleTrans"))
							{
								_errors.Remove("dgCoupleTrans");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleTrans Correct");
								}
							}
							return null;
						}
					case "dgCoupleVelocity":
						error = "dgCoupleVelocity error";
						try
						{
							number = Int32.Parse(_coupleVel);
						}
						catch
						{
							if (!_errors.ContainsKey("dgCoupleVelocity")) _errors.Add("dgCoupleVelocity", error);
							return error;
						}
						// Velocity accepts 0..128, and the default of 128 is the top of that
						// range.
						if (number < 0 || number > 128)
						{
							if (!_errors.ContainsKey("dgCoupleVelocity")) _errors.Add("dgCoupleVelocity", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgCoupleVelocity"))
							{
								_errors.Remove("dgCoupleVelocity");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgCoupleVelocity Correct");
								}
							}
							return null;
						}
					case "dgComment":
						error = "Das Kommentar darf nicht länger als 20 Zeichen lang sein!";
						try
						{
							// A null comment throws here and is reported as an error.
							number = _comment.Length;
						}
						catch
						{
							if (!_errors.ContainsKey("dgComment")) _errors.Add("dgComment", error);
							return error;
						}
						// Accepted lengths are 0..18 characters.
						if (number < 0 || number > 18)
						{
							if (!_errors.ContainsKey("dgComment")) _errors.Add("dgComment", error);
							return error;
						}
						else
						{
							if (_errors.ContainsKey("dgComment"))
							{
								_errors.Remove("dgComment");
								OnPropertyChanged("Error removed");
							}
							else
							{
								if (!HasErrors)
								{
									OnPropertyChanged("dgComment Correct");
								}
							}
							return null;
						}
				}

				return null;
			}

		}

		/// <summary>
		/// Property holding whether the coupling is correct
		/// </summary>
		public bool IsCouplingCorrect { get { return _isCouplingCorrect; } set { _isCouplingCorrect = value; OnPropertyChanged("IsCouplingCorrect"); } }

		/// <summary>
		/// Property holding whether adding is allowed
		/// </summary>
		public bool dgIsAddAllowed { get { return isAddAllowed; } set { isAddAllowed = value; OnPropertyChanged("dgIsAddAllowed"); } }

		/// <summary>
		/// Property holding Cntrl value of the coupler at row position no.
		/// </summary>
		public string dgCoupleCtrl { get { return _coupleCtrl; } set { if (_coupleCtrl != value) { _coupleCtrl = value; OnPropertyChanged("dgCoupleCtrl"); } } }

		/// <summary>
		/// Property holding SourceID value of the coupler at row position no.
		/// </summary>
		public string dgCoupleSrc { get { return _coupleSrc; } set { if (_coupleSrc != value) { _coupleSrc = value; OnPropertyChanged("dgCoupleSrc"); } } }

		/// <summary>
		/// Property holding TargetID value of the coupler at row position no.
		/// </summary>
		public string dgCoupleDst { get { return _coupleDst; } set { if (_coupleDst != value) { _coupleDst = value; OnPropertyChanged("dgCoupleDst"); } } }

		/// <summary>
		/// Property holding Copy value of the coupler at row position no.
		/// </summary>
		public string dgCoupleCpy { get { return _coupleCpy; } set { try { if (_coupleCpy != value.ToUpper()) { _coupleCpy = value.ToUpper(); OnPropertyChanged("dgCoupleCpy"); } } catch { if (_coupleCpy != value) { _coupleCpy = value; OnPropertyChanged("dgCoupleCpy"); } } } }

		/// <summary>
		/// Property holding Threshold value of the coupler at row position no.
		/// </summary>
		public string dgCoupleThres { get { return _coupleThres; } set { if (_coupleThres != value) { _coupleThres = value; OnPropertyChanged("dgCoupleThres"); } } }

		/// <summary>
		/// Property holding Transpose value of the coupler at row position no.
		/// </summary>
		public string dgCoupleTrans { get { return _coupleTrans; } set { if (_coupleTrans != value) { _coupleTrans = value; OnPropertyChanged("dgCoupleTrans"); } } }

		/// <summary>
		/// Property holding XVel value of the coupler at row position no.
		/// </summary>
		public string dgCoupleVelocity { get { return _coupleVel; } set { if (_coupleVel != value) { _coupleVel = value; OnPropertyChanged("dgCoupleVelocity"); } } }

		/// <summary>
		/// Property holding Comment value of the coupler at row position no.
		/// </summary>
		public string dgComment { get { return _comment; } set { if (_comment != value) { _comment = value; OnPropertyChanged("dgComment"); } } }

		/// <summary>
		/// Property holding Checked state of the coupler at row position no.
		/// </summary>
		public bool dgChecked { get; set; }

		/// <summary>
		/// Makes copy of this couppler return reference to it.
		/// </summary>
		/// <returns>copy of this object</returns>
		public DynamicCouplerDataGrid copy()
		{
			// The clone has its own _errors and _isCorrect and no event subscribers.
			// Each value assigned below is already equal in the clone, so none of these setters
			// raises PropertyChanged.
			DynamicCouplerDataGrid dgC = (DynamicCouplerDataGrid)this.Clone();
			dgC.dgChecked = this.dgChecked;
			dgC.dgComment = this.dgComment;
			dgC.dgCoupleSrc = this.dgCoupleSrc;
			dgC.dgCoupleDst = this.dgCoupleDst;
			dgC.dgCoupleCpy = this.dgCoupleCpy;
			dgC.dgCoupleThres = this.dgCoupleThres;
			dgC.dgCoupleTrans = this.dgCoupleTrans;
			dgC.dgCoupleVelocity = this.dgCoupleVelocity;
			return dgC;
		}

		protected void OnPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
		protected void OnIsCorrectChanged(string property)
		{
			if (this.CoupleCorrectChanged != null)
				this.CoupleCorrectChanged(this, new PropertyChangedEventArgs(property));
		}

		private List<bool> _isCorrect;
		/// <summary>
		/// setNo must be 0..7, otherwise the list indexer throws ArgumentOutOfRangeException. The
		/// coupling counts as correct only when all eight stored statuses are true.
		/// </summary>
		public void checkCorrect(int setNo, bool status)
		{
			Boolean is_correct = true;
			_isCorrect[setNo] = status;
			for (int i = 0; i < 8; i++)
			{
				is_correct &= _isCorrect[i];
			}
			if (is_correct)
			{
				IsCouplingCorrect = true;
			}
			else
			{
				IsCouplingCorrect = false;
			}
			OnPropertyChanged("checkCorrect");
		}

	}

	/// <summary>
	/// Representing samples of for channels
	/// </summary>
	public class SampleCollection<T>
	{
		/// <summary>
		/// Fixed at eight slots. Any index outside 0..7 throws IndexOutOfRangeException.
		/// </summary>
		private T[] arr = new T[8];

		/// <summary>
		/// Indexer to access for samples
		/// </summary>
		/// <param name="i">Requested position of the indexer</param>
		/// <returns>Sample at positionn i o exception of out of bounds</returns>
		public T this[int i]
		{
			get { return arr[i]; }
			set { arr[i] = value; }
		}
	}

	/// <summary>
	/// data class for json serialize
	/// </summary>
	public class jsonData
	{
		public List<string> EspressivoMasterName { get; set; }
		public List<string> IpAddress { get; set; }
		public jsonData()
		{
			IpAddress = new List<string>();
			EspressivoMasterName = new List<string>();
		}
	}

	/// <summary>
	/// Class coordinating IpData list
	/// </summary>
	public class IpData : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// IpNameList and IpAddressList are kept in step by index: AddIpDataset and RemoveIpDataset
		/// change both at the same position.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<string> _NameList;

		public System.Collections.ObjectModel.ObservableCollection<string> IpNameList
		{
			get { return _NameList; }
			set { _NameList = value; OnPropertyChanged("IpNameList"); }
		}
		public string NewDatasetName { get; set; }
		private int _selected;
		public int IpListSelected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				OnPropertyChanged("IpListSelected");
				// CurrentIp is derived from the selection, so its binding is refreshed too.
				OnPropertyChanged("CurrentIp");
			}
		}
		public System.Collections.ObjectModel.ObservableCollection<IPAddress> IpAddressList { get; set; }

		/// <summary>
		/// IpData constructor
		/// </summary>
		public IpData()
		{
			_NameList = new System.Collections.ObjectModel.ObservableCollection<string>();
			IpAddressList = new System.Collections.ObjectModel.ObservableCollection<IPAddress>();
			IpListSelected = 0;
			NewDatasetName = "";
		}

		/// <summary>
		/// Holds the value of the current IP address
		/// </summary>
		public string CurrentIp
		{
			get
			{
				string s;
				// A negative or too-large selection falls back to entry 0 and resets the
				// selection. With an empty address list, ElementAt(0) throws out of the getter.
				if (IpListSelected >= 0)
				{
					try
					{
						s = IpAddressList.ElementAt(IpListSelected).ToString();
					}
					catch
					{
						IpListSelected = 0;
						s = IpAddressList.ElementAt(0).ToString();
					}
				}
				else
				{
					IpListSelected = 0;
					return IpAddressList.ElementAt(IpListSelected).ToString();
				}
				return s;
			}
			set
			{
				try
				{
					// Text that does not parse, or null, throws and is swallowed. The stored
					// address stays unchanged and no change is raised.
					IpAddressList[IpListSelected] = IPAddress.Parse(IpAddressLeadingZeroRemoval(value));
					OnPropertyChanged("CurrentIp");
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Removal of leading zeros in IP adress
		/// Issue in .net core IPAddress will raise exception (like 010.000.000.001)
		/// </summary>
		/// <param name="addr">IP adress as string</param>
		/// <returns>IP adrress without leading zeros as string</returns>
		public string IpAddressLeadingZeroRemoval(string addr)
		{
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(?<=^|\\.)0+(?!\\.|$)");
			return regex.Replace(addr, "");
		}

		private void SaveIpData()
		{
		}

		/// <summary>
		/// Deletes all IP addresses
		/// </summary>
		private void RemoveAll()
		{
			// remove everything
			IpNameList.Clear();
			IpAddressList.Clear();
		}

		/// <summary>
		/// Loads the default IP adress list
		/// </summary>
		/// <param name="_loadDefault">true - load default data, false - keep current data</param>
		public void LoadIpData(Boolean _loadDefault)
		{
			// With false, the current lists are left untouched.
			if (_loadDefault)
			{
				RemoveAll();
				AddIpDataset("Windows auto", IPAddress.Parse("169.254.1.2"));
				AddIpDataset("Sigmatek Standard 1", IPAddress.Parse("10.0.0.101"));
				AddIpDataset("Sigmatek Standard 2", IPAddress.Parse("10.0.0.102"));
				AddIpDataset("SSOS 1", IPAddress.Parse("192.168.1.6"));
				AddIpDataset("SSOS 2", IPAddress.Parse("192.168.1.7"));
				AddIpDataset("New IP", IPAddress.Parse("192.168.1.8"));
				// Selects the first default entry.
				IpListSelected = 0;
			}
		}

		/// <summary>
		/// Adding a new dataset (including adress)
		/// </summary>
		/// <param name="name">name of the new dataset</param>
		/// <param name="addr">IP adress to be added</param>
		public void AddIpDataset(string name, IPAddress addr)
		{
			IpNameList.Add(name);
			IpAddressList.Add(addr);
		}

		/// <summary>
		/// Removing selected dataset - not reset selection
		/// </summary>
		public void RemoveIpDataset()
		{
			try
			{
				// Entry 0 can never be removed here. After a removal, the selection keeps its
				// index and so points at the following entry. If the last entry was removed, the
				// index is past the end and CurrentIp falls back to 0.
				if (IpListSelected > 0)
				{
					IpNameList.RemoveAt(IpListSelected);
					IpAddressList.RemoveAt(IpListSelected);
					OnPropertyChanged("IpListSelected");
				}
			}
			catch (Exception) { }
		}

		private void OnPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
	}

}
