/*
 * Wraps an Acpkcs211Dll object to work with smart cards in reader slots: listing slots, opening
 * one, reading its certificate and card details, logging in with a PIN, and encrypting or
 * decrypting with the key-encipherment key. Every constructor ends in Initialize, which creates
 * the wrapper, reads the slot list and subscribes to card insertion and removal. Open sets the
 * connected flag and Close clears it. Login and EncryptusingKeyEncipherment act only while that
 * flag is set. Removing the card in the open slot logs out, closes, resets the slot and refreshes
 * the list before this class raises its own events.
 */
using System;
using System.Collections;
using System.Security.Cryptography.X509Certificates;


namespace CydaNia
{
	public class CACCard
	{
		#region Delegates
		public delegate void CardInsertedEventHandler();
		public delegate void CardRemovedEventHandler();
		public delegate void LoggedOutEventHandler();
		#endregion

		#region Events
		public event LoggedOutEventHandler OnLoggedOut;	
		public event CardInsertedEventHandler OnCardInserted;
		public event CardInsertedEventHandler OnCardRemoved;
		#endregion

		#region Performance and Resource Utilization
		private bool _connected;
		private readonly ILogWriter _logWriter;
		private Acpkcs211Dll _pkcs;
		/// <summary>
		/// -1 means no slot chosen; it is set by the slot constructors or Open and reset when the
		/// open card is removed.
		/// </summary>
		private int _slot = -1;
		private ArrayList _slotList;
		#endregion

		#region CTORs and DTORs
		public CACCard()
		{
			_logWriter = new NullLogWriter();
			Initialize();
		}

		public CACCard(ILogWriter lw)
		{
			_logWriter = lw ?? new NullLogWriter();
			Initialize();
		}

		public CACCard(int slot)
		{
			_logWriter = new NullLogWriter();
			_slot = slot;
			Initialize();
		}

		public CACCard(int slot, ILogWriter lw)
		{
			_logWriter = lw ?? new NullLogWriter();
			_slot = slot;
			Initialize();
		}		

		/// <summary>
		/// Errors are swallowed because an exception escaping a finalizer would end the process.
		/// </summary>
		~CACCard()
		{
			try
			{
				if (_pkcs != null)
					_pkcs.Close();
				_pkcs = null;
			}
			catch
			{
			}
		}
		#endregion

		#region Public Interface Methods
		public ArrayList SlotList
		{
			get{  return _slotList;}
		}

		/// <summary>
		/// Returns true only when the wrapper opens the slot; exceptions are logged and give false.
		/// </summary>
		public bool Open(int slot)
		{
			try
			{
				if (_pkcs.Open(slot))
				{
					_slot = slot;
					_connected = true;
					return true;
				}
			}
			catch (Exception e)
			{
				if(_logWriter != null)
					_logWriter.LogMessage("Open: Exception: " + e);
				
			}
			
			return false;
		}

		public void Close()
		{
			try
			{
				// Cleared before the wrapper call, so the flag is false even if Close throws.
				_connected = false;
				_pkcs.Close();
			}
			catch (Exception e)
			{
				if(_logWriter != null)
					_logWriter.LogMessage("Close: Exception: " + e);
				
			}
		}

		/// <summary>
		/// If a session is already open, the slot argument is ignored and certificate 0 of the
		/// current session is read. Otherwise the slot is opened and closed again, leaving the
		/// connection state as it was.
		/// </summary>
		public string GetName(int slot)
		{
			try
			{
				var wasConnected = _connected;
				if(!_connected && !Open(slot))
					return string.Empty;

				var cert = _pkcs.GetCert(0);
				if(!wasConnected)
					Close();
				return cert.Subject;
			}
			catch (Exception e)
			{
				if(_logWriter != null)
					_logWriter.LogMessage("GetName: Exception: " + e);
				
			}
			
			return string.Empty;
		}

		public string GetLabel(int slot)
		{
			return _pkcs.GetCardLabel(slot);
		}

		public string GetSerialNumber(int slot)
		{
			return _pkcs.GetCardSerialNumber(slot);
		}

		public string GetManufacturerID(int slot)
		{
			return _pkcs.GetCardManufacturerID(slot);
		}

		/// <summary>
		/// Opens the current slot on every call whether or not Open was used; gives null if that
		/// fails.
		/// </summary>
		public X509Certificate GetKeyEnciphermentCert()
		{
			if(_pkcs.Open(_slot))
				return _pkcs.GetCertKeyEnciphermentCert();
			return null;
		}

		public bool Connected
		{
			get { return _connected; }		
		}

		/// <summary>
		/// Gives false without calling the card when no slot is open.
		/// </summary>
		public bool Login(string pin)
		{
			try
			{
				if(_connected)
					return _pkcs.Login(pin);
			}
			catch (Exception e)
			{
				_logWriter.LogMessage("Login: Exception: " + e);
			}
		
			return false;
		}

		public void Logout()
		{
			try
			{
				_pkcs.Logout();
			}
			catch (Exception e)
			{
				_logWriter.LogMessage("Logout: Exception: " + e);
			}
		}

		/// <summary>
		/// Unlike decryption, this does not reopen the slot.
		/// </summary>
		public byte[] EncryptusingKeyEncipherment(byte[] uData)
		{
			if (_pkcs != null && _connected)
			{
				byte[] eBuff = _pkcs.EncryptKeyEncipherment(uData);
				return eBuff;
			}
			return null;
		}	
		
		public byte[] DecryptusingKeyEncipherment(byte[] eData)
		{
			if(_pkcs != null &&_connected && _pkcs.Open(_slot))
			{
				return _pkcs.DecryptKeyEncipherment(eData);
			}	
			return null;
		}
		#endregion

		#region Implementation Detail
		/// <summary>
		/// Throws only if creating the wrapper failed. If GetSlots throws afterwards, no exception
		/// is raised, the slot list stays null and the card events are not subscribed.
		/// </summary>
		private void Initialize()
		{
			try
			{
				_pkcs = new Acpkcs211Dll(_logWriter);
				_slotList = _pkcs.GetSlots(_logWriter);
				_pkcs.OnCardInserted += PkcsOnCardInserted;
				_pkcs.OnCardRemoved += PkcsOnCardRemoved;
			}
			catch (Exception e)
			{
				_logWriter.LogMessage("Initialize: Exception: " + e);
			}

			if (_pkcs == null)
				throw new Exception("CAC not available.");
		}

		private void PkcsOnCardRemoved(int slotID)
		{
			try
			{
				// Check if this event is for connected card
				if(_slot == slotID && _connected == true)
				{
					// Logout runs before Close so the session ends while the slot is still open.
					Logout();
					Close();

					_connected = false;
					_slot = -1;
					_slotList = _pkcs.GetSlots(_logWriter);	
				}
			}
			catch {	}
		
			// Both events fire for a removal in any slot. Each call is guarded separately so a
			// throwing handler cannot stop the other.
			try{ if(OnLoggedOut != null) OnLoggedOut(); }
			catch{}			
			try{ if(OnCardRemoved != null) OnCardRemoved(); }
			catch{}
		}

		private void PkcsOnCardInserted(int slotID)
		{
			// Refreshed first so that handlers read the new SlotList.
			_slotList = _pkcs.GetSlots(_logWriter);	
			if (OnCardInserted != null)
			{
				OnCardInserted();
			}
		}
		#endregion
	}
}
