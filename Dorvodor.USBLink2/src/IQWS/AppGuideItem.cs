namespace Dorvodor.USBLink2.IQWS {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AppGuideItem", Namespace="http://schemas.datacontract.org/2004/07/")]
    [System.SerializableAttribute()]
    public partial class AppGuideItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int ApplicationIdField;
        
        private string DescriptionField;
        
        private string GuideLinkField;
        
        private bool IsUpcomingField;
        
        private string LogoLinkField;
        
        private System.DateTime LogoModifiedDtField;
        
        private int MajorField;
        
        private System.DateTime ModifiedDtField;
        
        private int ProductIdField;
        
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string GuideLink {
            get {
                return this.GuideLinkField;
            }
            set {
                if ((object.ReferenceEquals(this.GuideLinkField, value) != true)) {
                    this.GuideLinkField = value;
                    this.RaisePropertyChanged("GuideLink");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IsUpcoming {
            get {
                return this.IsUpcomingField;
            }
            set {
                if ((this.IsUpcomingField.Equals(value) != true)) {
                    this.IsUpcomingField = value;
                    this.RaisePropertyChanged("IsUpcoming");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string LogoLink {
            get {
                return this.LogoLinkField;
            }
            set {
                if ((object.ReferenceEquals(this.LogoLinkField, value) != true)) {
                    this.LogoLinkField = value;
                    this.RaisePropertyChanged("LogoLink");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime LogoModifiedDt {
            get {
                return this.LogoModifiedDtField;
            }
            set {
                if ((this.LogoModifiedDtField.Equals(value) != true)) {
                    this.LogoModifiedDtField = value;
                    this.RaisePropertyChanged("LogoModifiedDt");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Major {
            get {
                return this.MajorField;
            }
            set {
                if ((this.MajorField.Equals(value) != true)) {
                    this.MajorField = value;
                    this.RaisePropertyChanged("Major");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime ModifiedDt {
            get {
                return this.ModifiedDtField;
            }
            set {
                if ((this.ModifiedDtField.Equals(value) != true)) {
                    this.ModifiedDtField = value;
                    this.RaisePropertyChanged("ModifiedDt");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                if ((this.ProductIdField.Equals(value) != true)) {
                    this.ProductIdField = value;
                    this.RaisePropertyChanged("ProductId");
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
