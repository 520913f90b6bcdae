namespace Dorvodor.USBLink2.IQWS {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisteredApp", Namespace="http://schemas.datacontract.org/2004/07/")]
    [System.SerializableAttribute()]
    public partial class RegisteredApp : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivationCodeField;
        
        private int ApplicationIdField;
        
        private int ApplicationMajorVersionField;
        
        private int ApplicationMinorVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte IsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte IsDeactivatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyStatusField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivationCode {
            get {
                return this.ActivationCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ActivationCodeField, value) != true)) {
                    this.ActivationCodeField = value;
                    this.RaisePropertyChanged("ActivationCode");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ApplicationId {
            get {
                return this.ApplicationIdField;
            }
            set {
                if ((this.ApplicationIdField.Equals(value) != true)) {
                    this.ApplicationIdField = value;
                    this.RaisePropertyChanged("ApplicationId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ApplicationMajorVersion {
            get {
                return this.ApplicationMajorVersionField;
            }
            set {
                if ((this.ApplicationMajorVersionField.Equals(value) != true)) {
                    this.ApplicationMajorVersionField = value;
                    this.RaisePropertyChanged("ApplicationMajorVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ApplicationMinorVersion {
            get {
                return this.ApplicationMinorVersionField;
            }
            set {
                if ((this.ApplicationMinorVersionField.Equals(value) != true)) {
                    this.ApplicationMinorVersionField = value;
                    this.RaisePropertyChanged("ApplicationMinorVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                if ((this.IsActiveField.Equals(value) != true)) {
                    this.IsActiveField = value;
                    this.RaisePropertyChanged("IsActive");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte IsDeactivated {
            get {
                return this.IsDeactivatedField;
            }
            set {
                if ((this.IsDeactivatedField.Equals(value) != true)) {
                    this.IsDeactivatedField = value;
                    this.RaisePropertyChanged("IsDeactivated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductKeyStatus {
            get {
                return this.ProductKeyStatusField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductKeyStatusField, value) != true)) {
                    this.ProductKeyStatusField = value;
                    this.RaisePropertyChanged("ProductKeyStatus");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
