namespace Dorvodor.USBLink2.IQWS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Dorvodor.USBLink2.IQWS.IIQService")]
    public interface IIQService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetUser", ReplyAction="http://tempuri.org/IIQService/GetUserResponse")]
        GetUserResponse GetUser(GetUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetUser", ReplyAction="http://tempuri.org/IIQService/GetUserResponse")]
        System.Threading.Tasks.Task<GetUserResponse> GetUserAsync(GetUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetDeviceStatus", ReplyAction="http://tempuri.org/IIQService/GetDeviceStatusResponse")]
        GetDeviceStatusResponse GetDeviceStatus(GetDeviceStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetDeviceStatus", ReplyAction="http://tempuri.org/IIQService/GetDeviceStatusResponse")]
        System.Threading.Tasks.Task<GetDeviceStatusResponse> GetDeviceStatusAsync(GetDeviceStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/RegisterDevice", ReplyAction="http://tempuri.org/IIQService/RegisterDeviceResponse")]
        int RegisterDevice(int deviceSerialNumber, short deviceProductId, string userId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/RegisterDevice", ReplyAction="http://tempuri.org/IIQService/RegisterDeviceResponse")]
        System.Threading.Tasks.Task<int> RegisterDeviceAsync(int deviceSerialNumber, short deviceProductId, string userId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/VerifyLoaner", ReplyAction="http://tempuri.org/IIQService/VerifyLoanerResponse")]
        int VerifyLoaner(int deviceSerialNumber, short deviceProductId, string key, string businessPartnerCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/VerifyLoaner", ReplyAction="http://tempuri.org/IIQService/VerifyLoanerResponse")]
        System.Threading.Tasks.Task<int> VerifyLoanerAsync(int deviceSerialNumber, short deviceProductId, string key, string businessPartnerCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/CreateUserNormal", ReplyAction="http://tempuri.org/IIQService/CreateUserNormalResponse")]
        CreateUserNormalResponse CreateUserNormal(CreateUserNormalRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/CreateUserNormal", ReplyAction="http://tempuri.org/IIQService/CreateUserNormalResponse")]
        System.Threading.Tasks.Task<CreateUserNormalResponse> CreateUserNormalAsync(CreateUserNormalRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/UpdateUser", ReplyAction="http://tempuri.org/IIQService/UpdateUserResponse")]
        int UpdateUser(string userId, string companyName, string fullName, string address1, string address2, string city, string state, string zip, string country, string phone, string email, int deviceSerialNumber, short deviceProductID, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/UpdateUser", ReplyAction="http://tempuri.org/IIQService/UpdateUserResponse")]
        System.Threading.Tasks.Task<int> UpdateUserAsync(string userId, string companyName, string fullName, string address1, string address2, string city, string state, string zip, string country, string phone, string email, int deviceSerialNumber, short deviceProductID, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GenerateActivationCode", ReplyAction="http://tempuri.org/IIQService/GenerateActivationCodeResponse")]
        GenerateActivationCodeResponse GenerateActivationCode(GenerateActivationCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GenerateActivationCode", ReplyAction="http://tempuri.org/IIQService/GenerateActivationCodeResponse")]
        System.Threading.Tasks.Task<GenerateActivationCodeResponse> GenerateActivationCodeAsync(GenerateActivationCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/IdentifyApplication", ReplyAction="http://tempuri.org/IIQService/IdentifyApplicationResponse")]
        IdentifyApplicationResponse IdentifyApplication(IdentifyApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/IdentifyApplication", ReplyAction="http://tempuri.org/IIQService/IdentifyApplicationResponse")]
        System.Threading.Tasks.Task<IdentifyApplicationResponse> IdentifyApplicationAsync(IdentifyApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetRegisteredApps", ReplyAction="http://tempuri.org/IIQService/GetRegisteredAppsResponse")]
        GetRegisteredAppsResponse GetRegisteredApps(GetRegisteredAppsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetRegisteredApps", ReplyAction="http://tempuri.org/IIQService/GetRegisteredAppsResponse")]
        System.Threading.Tasks.Task<GetRegisteredAppsResponse> GetRegisteredAppsAsync(GetRegisteredAppsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetApplicationStart", ReplyAction="http://tempuri.org/IIQService/GetApplicationStartResponse")]
        GetApplicationStartResponse GetApplicationStart(GetApplicationStartRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetApplicationStart", ReplyAction="http://tempuri.org/IIQService/GetApplicationStartResponse")]
        System.Threading.Tasks.Task<GetApplicationStartResponse> GetApplicationStartAsync(GetApplicationStartRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/authenticateUser", ReplyAction="http://tempuri.org/IIQService/authenticateUserResponse")]
        int authenticateUser(string userID, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/authenticateUser", ReplyAction="http://tempuri.org/IIQService/authenticateUserResponse")]
        System.Threading.Tasks.Task<int> authenticateUserAsync(string userID, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/createUser", ReplyAction="http://tempuri.org/IIQService/createUserResponse")]
        createUserResponse createUser(createUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/createUser", ReplyAction="http://tempuri.org/IIQService/createUserResponse")]
        System.Threading.Tasks.Task<createUserResponse> createUserAsync(createUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetManifest", ReplyAction="http://tempuri.org/IIQService/GetManifestResponse")]
        GetManifestResponse GetManifest(GetManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetManifest", ReplyAction="http://tempuri.org/IIQService/GetManifestResponse")]
        System.Threading.Tasks.Task<GetManifestResponse> GetManifestAsync(GetManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetAppGuideManifest", ReplyAction="http://tempuri.org/IIQService/GetAppGuideManifestResponse")]
        GetAppGuideManifestResponse GetAppGuideManifest(GetAppGuideManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetAppGuideManifest", ReplyAction="http://tempuri.org/IIQService/GetAppGuideManifestResponse")]
        System.Threading.Tasks.Task<GetAppGuideManifestResponse> GetAppGuideManifestAsync(GetAppGuideManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetLogoManifest", ReplyAction="http://tempuri.org/IIQService/GetLogoManifestResponse")]
        GetLogoManifestResponse GetLogoManifest(GetLogoManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetLogoManifest", ReplyAction="http://tempuri.org/IIQService/GetLogoManifestResponse")]
        System.Threading.Tasks.Task<GetLogoManifestResponse> GetLogoManifestAsync(GetLogoManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/updatePassword", ReplyAction="http://tempuri.org/IIQService/updatePasswordResponse")]
        int updatePassword(string userID, string password, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/updatePassword", ReplyAction="http://tempuri.org/IIQService/updatePasswordResponse")]
        System.Threading.Tasks.Task<int> updatePasswordAsync(string userID, string password, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getServerTime", ReplyAction="http://tempuri.org/IIQService/getServerTimeResponse")]
        System.DateTime getServerTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getServerTime", ReplyAction="http://tempuri.org/IIQService/getServerTimeResponse")]
        System.Threading.Tasks.Task<System.DateTime> getServerTimeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getWSVer", ReplyAction="http://tempuri.org/IIQService/getWSVerResponse")]
        string getWSVer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getWSVer", ReplyAction="http://tempuri.org/IIQService/getWSVerResponse")]
        System.Threading.Tasks.Task<string> getWSVerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getWSStatus", ReplyAction="http://tempuri.org/IIQService/getWSStatusResponse")]
        string getWSStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getWSStatus", ReplyAction="http://tempuri.org/IIQService/getWSStatusResponse")]
        System.Threading.Tasks.Task<string> getWSStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/resetPassword", ReplyAction="http://tempuri.org/IIQService/resetPasswordResponse")]
        int resetPassword(string userID, int deviceSerialNumber, short deviceProductID, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/resetPassword", ReplyAction="http://tempuri.org/IIQService/resetPasswordResponse")]
        System.Threading.Tasks.Task<int> resetPasswordAsync(string userID, int deviceSerialNumber, short deviceProductID, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getActivationCodeForAppID", ReplyAction="http://tempuri.org/IIQService/getActivationCodeForAppIDResponse")]
        string getActivationCodeForAppID(string productKey, string toolID, string applicationID, string appSerialNumber, string encryptionKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/getActivationCodeForAppID", ReplyAction="http://tempuri.org/IIQService/getActivationCodeForAppIDResponse")]
        System.Threading.Tasks.Task<string> getActivationCodeForAppIDAsync(string productKey, string toolID, string applicationID, string appSerialNumber, string encryptionKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetAHQ", ReplyAction="http://tempuri.org/IIQService/GetAHQResponse")]
        int GetAHQ(string AHQ1, string AHQ2, string Command);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetAHQ", ReplyAction="http://tempuri.org/IIQService/GetAHQResponse")]
        System.Threading.Tasks.Task<int> GetAHQAsync(string AHQ1, string AHQ2, string Command);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetRCDetails", ReplyAction="http://tempuri.org/IIQService/GetRCDetailsResponse")]
        string GetRCDetails(string ToolId, string ProductKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/GetRCDetails", ReplyAction="http://tempuri.org/IIQService/GetRCDetailsResponse")]
        System.Threading.Tasks.Task<string> GetRCDetailsAsync(string ToolId, string ProductKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/SetRCDetails", ReplyAction="http://tempuri.org/IIQService/SetRCDetailsResponse")]
        string SetRCDetails(string ToolId, string ProductKey, string Username, string Auth);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/SetRCDetails", ReplyAction="http://tempuri.org/IIQService/SetRCDetailsResponse")]
        System.Threading.Tasks.Task<string> SetRCDetailsAsync(string ToolId, string ProductKey, string Username, string Auth);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/AddSummaryReport", ReplyAction="http://tempuri.org/IIQService/AddSummaryReportResponse")]
        string AddSummaryReport(string Auth, string Name, string Report);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/AddSummaryReport", ReplyAction="http://tempuri.org/IIQService/AddSummaryReportResponse")]
        System.Threading.Tasks.Task<string> AddSummaryReportAsync(string Auth, string Name, string Report);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/DeviceAddSummaryReport", ReplyAction="http://tempuri.org/IIQService/DeviceAddSummaryReportResponse")]
        string DeviceAddSummaryReport(string Name, string Report);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/DeviceAddSummaryReport", ReplyAction="http://tempuri.org/IIQService/DeviceAddSummaryReportResponse")]
        System.Threading.Tasks.Task<string> DeviceAddSummaryReportAsync(string Name, string Report);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/LogSoftwareInstallation", ReplyAction="http://tempuri.org/IIQService/LogSoftwareInstallationResponse")]
        int LogSoftwareInstallation(int ProductId, int SerialNumber, int AppId, int Major, int Minor, int Build, int Revision, string Type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIQService/LogSoftwareInstallation", ReplyAction="http://tempuri.org/IIQService/LogSoftwareInstallationResponse")]
        System.Threading.Tasks.Task<int> LogSoftwareInstallationAsync(int ProductId, int SerialNumber, int AppId, int Major, int Minor, int Build, int Revision, string Type);
    }
}
