namespace Dorvodor.USBLink2.IQWS {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppGuideManifest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetAppGuideManifestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int ProductId;
        
        public GetAppGuideManifestRequest() {
        }
        
        public GetAppGuideManifestRequest(int ProductId) {
            this.ProductId = ProductId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppGuideManifestResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetAppGuideManifestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int GetAppGuideManifestResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public AppGuideItem[] AppGuides;
        
        public GetAppGuideManifestResponse() {
        }
        
        public GetAppGuideManifestResponse(int GetAppGuideManifestResult, AppGuideItem[] AppGuides) {
            this.GetAppGuideManifestResult = GetAppGuideManifestResult;
            this.AppGuides = AppGuides;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLogoManifest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLogoManifestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int ProductId;
        
        public GetLogoManifestRequest() {
        }
        
        public GetLogoManifestRequest(int ProductId) {
            this.ProductId = ProductId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLogoManifestResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLogoManifestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int GetLogoManifestResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LogoItem[] Logos;
        
        public GetLogoManifestResponse() {
        }
        
        public GetLogoManifestResponse(int GetLogoManifestResult, LogoItem[] Logos) {
            this.GetLogoManifestResult = GetLogoManifestResult;
            this.Logos = Logos;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IQServiceClient : System.ServiceModel.ClientBase<IIQService>, IIQService {
        
        public IQServiceClient() {
        }
        
        public IQServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IQServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IQServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IQServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserResponse IIQService.GetUser(GetUserRequest request) {
            return base.Channel.GetUser(request);
        }
        
        public int GetUser(string userId, int deviceSerialNumber, short deviceProductID, string key, out string fullName, out string companyName, out string address1, out string address2, out string city, out string state, out string zip, out string phone, out string email, out string country, out byte isActive) {
            GetUserRequest inValue = new GetUserRequest();
            inValue.userId = userId;
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductID = deviceProductID;
            inValue.key = key;
            GetUserResponse retVal = ((IIQService)(this)).GetUser(inValue);
            fullName = retVal.fullName;
            companyName = retVal.companyName;
            address1 = retVal.address1;
            address2 = retVal.address2;
            city = retVal.city;
            state = retVal.state;
            zip = retVal.zip;
            phone = retVal.phone;
            email = retVal.email;
            country = retVal.country;
            isActive = retVal.isActive;
            return retVal.GetUserResult;
        }
        
        public System.Threading.Tasks.Task<GetUserResponse> GetUserAsync(GetUserRequest request) {
            return base.Channel.GetUserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDeviceStatusResponse IIQService.GetDeviceStatus(GetDeviceStatusRequest request) {
            return base.Channel.GetDeviceStatus(request);
        }
        
        public int GetDeviceStatus(int deviceSerialNumber, short deviceProductId, string key, out int statusFlags, out string ownerUserId) {
            GetDeviceStatusRequest inValue = new GetDeviceStatusRequest();
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductId = deviceProductId;
            inValue.key = key;
            GetDeviceStatusResponse retVal = ((IIQService)(this)).GetDeviceStatus(inValue);
            statusFlags = retVal.statusFlags;
            ownerUserId = retVal.ownerUserId;
            return retVal.GetDeviceStatusResult;
        }
        
        public System.Threading.Tasks.Task<GetDeviceStatusResponse> GetDeviceStatusAsync(GetDeviceStatusRequest request) {
            return base.Channel.GetDeviceStatusAsync(request);
        }
        
        public int RegisterDevice(int deviceSerialNumber, short deviceProductId, string userId, string key) {
            return base.Channel.RegisterDevice(deviceSerialNumber, deviceProductId, userId, key);
        }
        
        public System.Threading.Tasks.Task<int> RegisterDeviceAsync(int deviceSerialNumber, short deviceProductId, string userId, string key) {
            return base.Channel.RegisterDeviceAsync(deviceSerialNumber, deviceProductId, userId, key);
        }
        
        public int VerifyLoaner(int deviceSerialNumber, short deviceProductId, string key, string businessPartnerCode) {
            return base.Channel.VerifyLoaner(deviceSerialNumber, deviceProductId, key, businessPartnerCode);
        }
        
        public System.Threading.Tasks.Task<int> VerifyLoanerAsync(int deviceSerialNumber, short deviceProductId, string key, string businessPartnerCode) {
            return base.Channel.VerifyLoanerAsync(deviceSerialNumber, deviceProductId, key, businessPartnerCode);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateUserNormalResponse IIQService.CreateUserNormal(CreateUserNormalRequest request) {
            return base.Channel.CreateUserNormal(request);
        }
        
        public int CreateUserNormal(string companyName, string country, string fullName, string address1, string address2, string city, string state, string zip, string phone, string email, int deviceSerialNumber, short deviceProductID, string key, out string userId) {
            CreateUserNormalRequest inValue = new CreateUserNormalRequest();
            inValue.companyName = companyName;
            inValue.country = country;
            inValue.fullName = fullName;
            inValue.address1 = address1;
            inValue.address2 = address2;
            inValue.city = city;
            inValue.state = state;
            inValue.zip = zip;
            inValue.phone = phone;
            inValue.email = email;
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductID = deviceProductID;
            inValue.key = key;
            CreateUserNormalResponse retVal = ((IIQService)(this)).CreateUserNormal(inValue);
            userId = retVal.userId;
            return retVal.CreateUserNormalResult;
        }
        
        public System.Threading.Tasks.Task<CreateUserNormalResponse> CreateUserNormalAsync(CreateUserNormalRequest request) {
            return base.Channel.CreateUserNormalAsync(request);
        }
        
        public int UpdateUser(string userId, string companyName, string fullName, string address1, string address2, string city, string state, string zip, string country, string phone, string email, int deviceSerialNumber, short deviceProductID, string key) {
            return base.Channel.UpdateUser(userId, companyName, fullName, address1, address2, city, state, zip, country, phone, email, deviceSerialNumber, deviceProductID, key);
        }
        
        public System.Threading.Tasks.Task<int> UpdateUserAsync(string userId, string companyName, string fullName, string address1, string address2, string city, string state, string zip, string country, string phone, string email, int deviceSerialNumber, short deviceProductID, string key) {
            return base.Channel.UpdateUserAsync(userId, companyName, fullName, address1, address2, city, state, zip, country, phone, email, deviceSerialNumber, deviceProductID, key);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GenerateActivationCodeResponse IIQService.GenerateActivationCode(GenerateActivationCodeRequest request) {
            return base.Channel.GenerateActivationCode(request);
        }
        
        public int GenerateActivationCode(int deviceSerialNumber, short deviceProductId, string productKey, string key, string userId, out string activationCode) {
            GenerateActivationCodeRequest inValue = new GenerateActivationCodeRequest();
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductId = deviceProductId;
            inValue.productKey = productKey;
            inValue.key = key;
            inValue.userId = userId;
            GenerateActivationCodeResponse retVal = ((IIQService)(this)).GenerateActivationCode(inValue);
            activationCode = retVal.activationCode;
            return retVal.GenerateActivationCodeResult;
        }
        
        public System.Threading.Tasks.Task<GenerateActivationCodeResponse> GenerateActivationCodeAsync(GenerateActivationCodeRequest request) {
            return base.Channel.GenerateActivationCodeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IdentifyApplicationResponse IIQService.IdentifyApplication(IdentifyApplicationRequest request) {
            return base.Channel.IdentifyApplication(request);
        }
        
        public int IdentifyApplication(string productKey, int deviceSerialNumber, short deviceProductID, string key, out string appPartNumber, out short appId, out byte appMajorVersion, out byte appMinorVersion, out string appDescription, out string appStatus) {
            IdentifyApplicationRequest inValue = new IdentifyApplicationRequest();
            inValue.productKey = productKey;
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductID = deviceProductID;
            inValue.key = key;
            IdentifyApplicationResponse retVal = ((IIQService)(this)).IdentifyApplication(inValue);
            appPartNumber = retVal.appPartNumber;
            appId = retVal.appId;
            appMajorVersion = retVal.appMajorVersion;
            appMinorVersion = retVal.appMinorVersion;
            appDescription = retVal.appDescription;
            appStatus = retVal.appStatus;
            return retVal.IdentifyApplicationResult;
        }
        
        public System.Threading.Tasks.Task<IdentifyApplicationResponse> IdentifyApplicationAsync(IdentifyApplicationRequest request) {
            return base.Channel.IdentifyApplicationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRegisteredAppsResponse IIQService.GetRegisteredApps(GetRegisteredAppsRequest request) {
            return base.Channel.GetRegisteredApps(request);
        }
        
        public int GetRegisteredApps(int deviceSerialNumber, short deviceProductID, string key, out RegisteredApp[] regApps) {
            GetRegisteredAppsRequest inValue = new GetRegisteredAppsRequest();
            inValue.deviceSerialNumber = deviceSerialNumber;
            inValue.deviceProductID = deviceProductID;
            inValue.key = key;
            GetRegisteredAppsResponse retVal = ((IIQService)(this)).GetRegisteredApps(inValue);
            regApps = retVal.regApps;
            return retVal.GetRegisteredAppsResult;
        }
        
        public System.Threading.Tasks.Task<GetRegisteredAppsResponse> GetRegisteredAppsAsync(GetRegisteredAppsRequest request) {
            return base.Channel.GetRegisteredAppsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetApplicationStartResponse IIQService.GetApplicationStart(GetApplicationStartRequest request) {
            return base.Channel.GetApplicationStart(request);
        }
        
        public int GetApplicationStart(string activationCode, out System.DateTime applicationStartDate) {
            GetApplicationStartRequest inValue = new GetApplicationStartRequest();
            inValue.activationCode = activationCode;
            GetApplicationStartResponse retVal = ((IIQService)(this)).GetApplicationStart(inValue);
            applicationStartDate = retVal.applicationStartDate;
            return retVal.GetApplicationStartResult;
        }
        
        public System.Threading.Tasks.Task<GetApplicationStartResponse> GetApplicationStartAsync(GetApplicationStartRequest request) {
            return base.Channel.GetApplicationStartAsync(request);
        }
        
        public int authenticateUser(string userID, string password) {
            return base.Channel.authenticateUser(userID, password);
        }
        
        public System.Threading.Tasks.Task<int> authenticateUserAsync(string userID, string password) {
            return base.Channel.authenticateUserAsync(userID, password);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createUserResponse IIQService.createUser(createUserRequest request) {
            return base.Channel.createUser(request);
        }
        
        public int createUser(string newUserID, string password, string companyName, string country, string fullName, string address1, string address2, string city, string state, string zip, string phone, string email, out string userID) {
            createUserRequest inValue = new createUserRequest();
            inValue.newUserID = newUserID;
            inValue.password = password;
            inValue.companyName = companyName;
            inValue.country = country;
            inValue.fullName = fullName;
            inValue.address1 = address1;
            inValue.address2 = address2;
            inValue.city = city;
            inValue.state = state;
            inValue.zip = zip;
            inValue.phone = phone;
            inValue.email = email;
            createUserResponse retVal = ((IIQService)(this)).createUser(inValue);
            userID = retVal.userID;
            return retVal.createUserResult;
        }
        
        public System.Threading.Tasks.Task<createUserResponse> createUserAsync(createUserRequest request) {
            return base.Channel.createUserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetManifestResponse IIQService.GetManifest(GetManifestRequest request) {
            return base.Channel.GetManifest(request);
        }
        
        public int GetManifest(int productID, System.DateTime date, out manifestItem[] updates) {
            GetManifestRequest inValue = new GetManifestRequest();
            inValue.productID = productID;
            inValue.date = date;
            GetManifestResponse retVal = ((IIQService)(this)).GetManifest(inValue);
            updates = retVal.updates;
            return retVal.GetManifestResult;
        }
        
        public System.Threading.Tasks.Task<GetManifestResponse> GetManifestAsync(GetManifestRequest request) {
            return base.Channel.GetManifestAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppGuideManifestResponse IIQService.GetAppGuideManifest(GetAppGuideManifestRequest request) {
            return base.Channel.GetAppGuideManifest(request);
        }
        
        public int GetAppGuideManifest(int ProductId, out AppGuideItem[] AppGuides) {
            GetAppGuideManifestRequest inValue = new GetAppGuideManifestRequest();
            inValue.ProductId = ProductId;
            GetAppGuideManifestResponse retVal = ((IIQService)(this)).GetAppGuideManifest(inValue);
            AppGuides = retVal.AppGuides;
            return retVal.GetAppGuideManifestResult;
        }
        
        public System.Threading.Tasks.Task<GetAppGuideManifestResponse> GetAppGuideManifestAsync(GetAppGuideManifestRequest request) {
            return base.Channel.GetAppGuideManifestAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLogoManifestResponse IIQService.GetLogoManifest(GetLogoManifestRequest request) {
            return base.Channel.GetLogoManifest(request);
        }
        
        public int GetLogoManifest(int ProductId, out LogoItem[] Logos) {
            GetLogoManifestRequest inValue = new GetLogoManifestRequest();
            inValue.ProductId = ProductId;
            GetLogoManifestResponse retVal = ((IIQService)(this)).GetLogoManifest(inValue);
            Logos = retVal.Logos;
            return retVal.GetLogoManifestResult;
        }
        
        public System.Threading.Tasks.Task<GetLogoManifestResponse> GetLogoManifestAsync(GetLogoManifestRequest request) {
            return base.Channel.GetLogoManifestAsync(request);
        }
        
        public int updatePassword(string userID, string password, string newPassword) {
            return base.Channel.updatePassword(userID, password, newPassword);
        }
        
        public System.Threading.Tasks.Task<int> updatePasswordAsync(string userID, string password, string newPassword) {
            return base.Channel.updatePasswordAsync(userID, password, newPassword);
        }
        
        public System.DateTime getServerTime() {
            return base.Channel.getServerTime();
        }
        
        public System.Threading.Tasks.Task<System.DateTime> getServerTimeAsync() {
            return base.Channel.getServerTimeAsync();
        }
        
        public string getWSVer() {
            return base.Channel.getWSVer();
        }
        
        public System.Threading.Tasks.Task<string> getWSVerAsync() {
            return base.Channel.getWSVerAsync();
        }
        
        public string getWSStatus() {
            return base.Channel.getWSStatus();
        }
        
        public System.Threading.Tasks.Task<string> getWSStatusAsync() {
            return base.Channel.getWSStatusAsync();
        }
        
        public int resetPassword(string userID, int deviceSerialNumber, short deviceProductID, string key) {
            return base.Channel.resetPassword(userID, deviceSerialNumber, deviceProductID, key);
        }
        
        public System.Threading.Tasks.Task<int> resetPasswordAsync(string userID, int deviceSerialNumber, short deviceProductID, string key) {
            return base.Channel.resetPasswordAsync(userID, deviceSerialNumber, deviceProductID, key);
        }
        
        public string getActivationCodeForAppID(string productKey, string toolID, string applicationID, string appSerialNumber, string encryptionKey) {
            return base.Channel.getActivationCodeForAppID(productKey, toolID, applicationID, appSerialNumber, encryptionKey);
        }
        
        public System.Threading.Tasks.Task<string> getActivationCodeForAppIDAsync(string productKey, string toolID, string applicationID, string appSerialNumber, string encryptionKey) {
            return base.Channel.getActivationCodeForAppIDAsync(productKey, toolID, applicationID, appSerialNumber, encryptionKey);
        }
        
        public int GetAHQ(string AHQ1, string AHQ2, string Command) {
            return base.Channel.GetAHQ(AHQ1, AHQ2, Command);
        }
        
        public System.Threading.Tasks.Task<int> GetAHQAsync(string AHQ1, string AHQ2, string Command) {
            return base.Channel.GetAHQAsync(AHQ1, AHQ2, Command);
        }
        
        public string GetRCDetails(string ToolId, string ProductKey) {
            return base.Channel.GetRCDetails(ToolId, ProductKey);
        }
        
        public System.Threading.Tasks.Task<string> GetRCDetailsAsync(string ToolId, string ProductKey) {
            return base.Channel.GetRCDetailsAsync(ToolId, ProductKey);
        }
        
        public string SetRCDetails(string ToolId, string ProductKey, string Username, string Auth) {
            return base.Channel.SetRCDetails(ToolId, ProductKey, Username, Auth);
        }
        
        public System.Threading.Tasks.Task<string> SetRCDetailsAsync(string ToolId, string ProductKey, string Username, string Auth) {
            return base.Channel.SetRCDetailsAsync(ToolId, ProductKey, Username, Auth);
        }
        
        public string AddSummaryReport(string Auth, string Name, string Report) {
            return base.Channel.AddSummaryReport(Auth, Name, Report);
        }
        
        public System.Threading.Tasks.Task<string> AddSummaryReportAsync(string Auth, string Name, string Report) {
            return base.Channel.AddSummaryReportAsync(Auth, Name, Report);
        }
        
        public string DeviceAddSummaryReport(string Name, string Report) {
            return base.Channel.DeviceAddSummaryReport(Name, Report);
        }
        
        public System.Threading.Tasks.Task<string> DeviceAddSummaryReportAsync(string Name, string Report) {
            return base.Channel.DeviceAddSummaryReportAsync(Name, Report);
        }
        
        public int LogSoftwareInstallation(int ProductId, int SerialNumber, int AppId, int Major, int Minor, int Build, int Revision, string Type) {
            return base.Channel.LogSoftwareInstallation(ProductId, SerialNumber, AppId, Major, Minor, Build, Revision, Type);
        }
        
        public System.Threading.Tasks.Task<int> LogSoftwareInstallationAsync(int ProductId, int SerialNumber, int AppId, int Major, int Minor, int Build, int Revision, string Type) {
            return base.Channel.LogSoftwareInstallationAsync(ProductId, SerialNumber, AppId, Major, Minor, Build, Revision, Type);
        }
    }
}
