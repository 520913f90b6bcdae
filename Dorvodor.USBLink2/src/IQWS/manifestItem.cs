namespace Dorvodor.USBLink2.IQWS {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="manifestItem", Namespace="http://schemas.datacontract.org/2004/07/")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class manifestItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int applicationIDField;
        
        private int buildField;
        
        private System.DateTime dateField;
        
        private string descriptionField;
        
        private string linkField;
        
        private int majorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool manditoryField;
        
        private int minSysBundleField;
        
        private int minorField;
        
        private int productIDField;
        
        private int revisionField;
        
        private string typeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int applicationID {
            get {
                return this.applicationIDField;
            }
            set {
                if ((this.applicationIDField.Equals(value) != true)) {
                    this.applicationIDField = value;
                    this.RaisePropertyChanged("applicationID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int build {
            get {
                return this.buildField;
            }
            set {
                if ((this.buildField.Equals(value) != true)) {
                    this.buildField = value;
                    this.RaisePropertyChanged("build");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime date {
            get {
                return this.dateField;
            }
            set {
                if ((this.dateField.Equals(value) != true)) {
                    this.dateField = value;
                    this.RaisePropertyChanged("date");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.descriptionField, value) != true)) {
                    this.descriptionField = value;
                    this.RaisePropertyChanged("description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string link {
            get {
                return this.linkField;
            }
            set {
                if ((object.ReferenceEquals(this.linkField, value) != true)) {
                    this.linkField = value;
                    this.RaisePropertyChanged("link");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int major {
            get {
                return this.majorField;
            }
            set {
                if ((this.majorField.Equals(value) != true)) {
                    this.majorField = value;
                    this.RaisePropertyChanged("major");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool manditory {
            get {
                return this.manditoryField;
            }
            set {
                if ((this.manditoryField.Equals(value) != true)) {
                    this.manditoryField = value;
                    this.RaisePropertyChanged("manditory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int minSysBundle {
            get {
                return this.minSysBundleField;
            }
            set {
                if ((this.minSysBundleField.Equals(value) != true)) {
                    this.minSysBundleField = value;
                    this.RaisePropertyChanged("minSysBundle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int minor {
            get {
                return this.minorField;
            }
            set {
                if ((this.minorField.Equals(value) != true)) {
                    this.minorField = value;
                    this.RaisePropertyChanged("minor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int productID {
            get {
                return this.productIDField;
            }
            set {
                if ((this.productIDField.Equals(value) != true)) {
                    this.productIDField = value;
                    this.RaisePropertyChanged("productID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int revision {
            get {
                return this.revisionField;
            }
            set {
                if ((this.revisionField.Equals(value) != true)) {
                    this.revisionField = value;
                    this.RaisePropertyChanged("revision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                if ((object.ReferenceEquals(this.typeField, value) != true)) {
                    this.typeField = value;
                    this.RaisePropertyChanged("type");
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
