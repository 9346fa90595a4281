using Core.Model;

namespace Core.ClientService.DataContract
{
    /// <summary>
    /// The type is marked serializable so it can travel between client and service.
    /// </summary>
    [System.Serializable]
    public class ClientLoginResult
    {
        /// <summary>
        /// 本地会话id
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 登录企业类型，非企业登录，此处为none
        /// </summary>
        public OrgType CompanyType { get; set; }

        /// <summary>
        /// 返回提示(是否提示加入或退出企业等信息)
        /// </summary>
        public LoginOkType Type { get; set; }

        /// <summary>
        /// 电信支撑平台logo信息
        /// </summary>
        public byte[] Logo { get; set; }
    }
}
