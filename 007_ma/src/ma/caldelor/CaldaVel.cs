using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using CydaNia;
using System.Collections;

namespace CaldeLor
{
    /// <summary>
    /// Provides a wrapper around the SmartCard object. Provides platform independent functionality to interact with smart cards.
    /// </summary>
    public class CaldaVel
    {

        #region Public Variables


        /// <summary>
        /// Delegate for the Card change state event
        /// </summary>
        public delegate void CardInsertedEventHandler(); //set up event delegate handler

        /// <summary>
        /// Event that is raised when a new card is inserted
        /// </summary>
        public event CardInsertedEventHandler OnCardInserted;

        /// <summary>
        /// Event that is raised when a card is removed.
        /// </summary>
        public event CardInsertedEventHandler OnCardRemoved;

        /// <summary>
        /// Delegate for the Logged Out Event.
        /// </summary>
        public delegate void LoggedOutEventHandler(); //set up event delegate handler
        /// <summary>
        /// Event that is raised when the user is logged out.
        /// </summary>
        public event LoggedOutEventHandler OnLoggedOut;

        #endregion

        #region Constructor / Destructor 
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CaldaVel() {
            System.Threading.Interlocked.Increment(ref _instanceCount);
            if (_caccard == null) {
                logger = new CACCardLog();
                _caccard = new CACCard(logger);
            }
            _caccard.OnCardInserted += new CACCard.CardInsertedEventHandler(this.CACOnCardInserted);
            _caccard.OnLoggedOut += new CACCard.LoggedOutEventHandler(this.CACOnLoggedOut);
            _caccard.OnCardRemoved += new CACCard.CardInsertedEventHandler(this.CACOnCardRemoved);
        }

        /// <summary>
        /// Action to be taken for the card removed event.
        /// </summary>
        private void CACOnCardRemoved() {
            if (this.OnCardRemoved != null) {
                OnCardRemoved();
            }
        }

        /// <summary>
        /// Action to be taken for the card logged out event.
        /// </summary>
        private void CACOnLoggedOut() {
            if (this.OnLoggedOut != null) {
                OnLoggedOut();
            }
        }

        /// <summary>
        /// Action to be taken for the card inserted event.
        /// </summary>
        private void CACOnCardInserted() {
            if (this.OnCardInserted != null) {
                this.OnCardInserted();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CaldaVel() {
            try {
                if (System.Threading.Interlocked.Decrement(ref _instanceCount) == 0 && _caccard != null && _caccard.Connected) {
                    _caccard.Close();
                }
            } catch {
                //Ignore any issues we are exiting anyway.
            }
                
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Raise the card inserted event.
        /// </summary>
        public void OnCardInsertedMethod()
        {
            if (this.OnCardInserted != null) {
                OnCardInserted();
            }
        }

        /// <summary>
        /// Get a list of slots available on the system.
        /// </summary>
        public IList<int> SlotList {
            get {
                if (_caccard == null || _caccard.SlotList == null) {
                    return new List<int>();
                }
                ArrayList mSlots = _caccard.SlotList;
                List<int> nSlots = new List<int>(mSlots.Count);
                for (int i = 0; i < mSlots.Count; i++)
                {
                    nSlots.Add((Int32)mSlots[i]);
                }
                return nSlots;
            }
        }

        /// <summary>
        /// Open a card available in the specified slot.
        /// </summary>
        /// <param name="slot">Slot id</param>
        /// <returns>True if successful. False otherwise.</returns>
        public bool Open(int slot) {

            if (_caccard == null) {
                _caccard = new CACCard();
            }

            if (_caccard.Connected) {
                _caccard.Close();
            }
            
            //for CAC card 
            if (slot != -1)
            {
                try {
                    _slot = slot;
                    return _caccard.Open(slot);
                } catch (Exception ex) {
                    MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("Open: Exception: {0}", ex));
                    //Nothing to do as this is returning the expected result of false.
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Close the card and release communications ports.
        /// </summary>
        public void Close() {
            if (_caccard != null && _caccard.Connected) {
                _caccard.Close();
            }
        }

        /// <summary>
        /// Decrpyt the provided data. Only works if Login is successful.
        /// </summary>
        /// <param name="eData">data to decrypt</param>
        /// <returns>Decrypted data.</returns>
        public byte[] Decrypt(byte[] eData) {

            try {
                if (_caccard != null ) {
                    if (!_caccard.Connected) {
                        _caccard.Open(_slot);
                    }
                    if (_caccard.Login(_pin)) {
                        return _caccard.DecryptusingKeyEncipherment(eData);                  
                    }
                }
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Could not decrypt data. Card not present in reader.");
                return null;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format( "Error decrypting data: {0}", ex ) );
                return null;
            }
        }

        /// <summary>
        /// Encrypt the provided data. Only works if Login is successful.
        /// </summary>
        /// <param name="data">Data to encrypt.</param>
        /// <returns>Encrypted data.</returns>
        public byte[] Encrypt(byte[] data) {
            try {
                if (_caccard != null  ) {
                    if (!_caccard.Connected) {
                        _caccard.Open(_slot);
                    }
                    if (_caccard.Login(_pin)) {
                        return _caccard.EncryptusingKeyEncipherment(data);
                    }                    
                }
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Could not encrypt data. Card not present in slot.");
                return null;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("Error Encrytping data: {0}", ex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Sign the provided data. Signing is not supported; always returns null.
        /// </summary>
        /// <param name="data">Data to sign.</param>
        /// <returns>Signed data.</returns>
        public byte[] Sign(byte[] data) {
            try {
                if (_caccard != null && _caccard.Connected) {
                   throw new NotSupportedException();
                }
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Could not encrypt data. Card not present in slot.");
                return null;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("Error Signing data: {0}", ex));
                return null;
            }
        }

        /// <summary>
        /// Retrieves the certificate from the slot which contains the key encipherment. only works if in Login state
        /// </summary>
        /// <returns>Certificate associated with the Key encipherment.</returns>
        public X509Certificate2 GetKeyEnciphermentCert() {
            if (_caccard == null) {
                throw new Exception("Card not connected.");
            }
            
            byte[] cert = _caccard.GetKeyEnciphermentCert().GetRawCertData();
                                    
            return new X509Certificate2(cert);
        }

        /// <summary>
        /// Retrieves the Friendly label reported by the card.
        /// </summary>
        /// <param name="slot">Slot number where the card is inserted.</param>
        /// <returns>Friendly name of the card.</returns>
        public string GetLabel(int slot) {
            try {
                string ret = String.Empty;
                Open(slot);
                ret = _caccard.GetLabel(slot);                                     
                return ret;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("GetLabel: Exception: {0}", ex));
            }
            return String.Empty;
        }

        /// <summary>
        /// Retrieves the Manufacturer ID of the card.
        /// </summary>
        /// <param name="slot">Slot number where the card is inserted.</param>
        /// <returns>Manufacturer ID.</returns>
        public string GetManufacturerID(int slot) {
            try {
                string ret = String.Empty;
                Open(slot);
                ret = _caccard.GetManufacturerID(slot);                    
                return ret;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("GetManufacturerID: Exception: {0}", ex));
            }
            return String.Empty;
        }

        

        /// <summary>
        /// Return a description from the CAC card.
        /// </summary>
        /// <param name="slot">Slot containing the CAC card.</param>
        /// <returns>Certificate Description</returns>
        public string GetCertDescription(int slot) {
            try {
                string ret = _caccard.GetName(slot);
                if (String.IsNullOrEmpty(ret)) {
                    ret = _caccard.GetLabel(slot);
                }
                return ret;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("GetCertDescription: Exception: {0}", ex));
                return GetName(slot);
            }
        }

        /// <summary>
        /// Return the name of the certificate.
        /// </summary>
        /// <param name="slot">Slot containing the CAC card.</param>
        /// <returns>Name of the certificate.</returns>
        public string GetName(int slot) {
            try {
                string ret = String.Empty;
                Open(slot);
                ret = _caccard.GetLabel(slot);
                return ret;
            }  catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("GetName: Exception: {0}", ex));
            }
            return String.Empty;
        }

        /// <summary>
        /// Retrieves the serial number of the card
        /// </summary>
        /// <param name="slot">Slot number where the card is inserted.</param>
        /// <returns>Serial number of the card</returns>
        public string GetSerialNumber(int slot) {
            try {
                string ret = String.Empty;
                Open(slot);
                ret = _caccard.GetSerialNumber(slot);              
                return ret;
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, String.Format("GetSerialNumber: Exception: {0}", ex));
            }

            return String.Empty;
        }

        /// <summary>
        /// Logs the start and end of a slot scan.
        /// </summary>
        private void GetSlots() {
            MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, " Get Slots: Start");
            MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, " Get Slots: End");
            
        }

        /// <summary>
        /// Verifies whether the pin is valid and unlocks the card for use.
        /// </summary>
        /// <param name="pin">Pin to be used for unlocking the card.</param>
        /// <returns>True if successful, False if pin is incorrect.</returns>
        public bool Login(string pin) {
            try {
                _pin = pin;
                if (_caccard != null && _caccard.Connected) {
                    return _caccard.Login(_pin);
                }
                //Automatically return false if not connected.
                return false;
            } catch (Exception exc) {
                MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, exc.ToString());
                return false;
            }
        }

        /// <summary>
        /// Logs out of the card. Public and Private data becomes inaccessible.
        /// </summary>
        public void Logout() {
            try {
                if (_caccard != null && _caccard.Connected) {
                    _caccard.Logout();
                }
            } catch (NotImplementedException) {
                //Nothing to do.
            }
        }
        #endregion
        #region private classes
        /// <summary>
        /// Manager to resuse IDs.
        /// </summary>
        private class SlotMgr
        {
            readonly Queue<int> _mReturnedIds = new Queue<int>();

            /// <summary>
            /// Next set ID
            /// </summary>
            int _nextId;

            /// <summary>
            /// Return a new ID.
            /// </summary>
            /// <returns>New ID</returns>
            public int NewId()
            {
                int id = _nextId++;
                return (_mReturnedIds.Count != 0) ? _mReturnedIds.Dequeue() : id;
            }

            /// <summary>
            /// Release an ID.
            /// </summary>
            /// <param name="oldId">ID to clear</param>
            public void ReleaseId(int oldId)
            {
                _mReturnedIds.Enqueue(oldId);
                if (_mReturnedIds.Count != _nextId) return;
                _nextId = 0;
                _mReturnedIds.Clear();
            }
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Cached copy of the pin.
        /// </summary>
        private string _pin;

        /// <summary>
        /// Cached copy of the slot.
        /// </summary>
        private int _slot;

        /// <summary>
        /// Instance  of the CACCard object.
        /// </summary>
        private static CACCard _caccard;

        /// <summary>
        /// Number of live wrapper instances sharing the card.
        /// </summary>
        private static int _instanceCount;

        /// <summary>
        /// Log object
        /// </summary>
        private CACCardLog logger;
        #endregion
    }
}
