// The service reference of the licence web service, in the form the service reference generator
// gives it. LicenseServiceClient is its client.
namespace BeltaVel.ServiceReference
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// WCF contract with a single operation; ReplyAction "*" means the reply's action header is not
    /// matched against a fixed value.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "ServiceReference.ValidLicenseSoap")]
    public interface ValidLicenseSoap
    {
        [OperationContract(Action = "http://tempuri.org/LicenseCheck", ReplyAction = "*")]
        App2.LicenseCheckResponse LicenseCheck(App2.LicenseCheckRequest request);
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public sealed class LicenseCheckRequestBody
    {
        /// <summary>
        /// EmitDefaultValue false leaves a null OrderID out of the body instead of sending it as
        /// nil; Order 0 puts it before License.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string OrderID;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string License;
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public sealed class LicenseCheckResponseBody
    {
        /// <summary>
        /// With the default EmitDefaultValue, the result is written even when it is 0.
        /// </summary>
        [DataMember(Order = 0)]
        public int LicenseCheckResult;
    }
}

namespace App2
{
    using System.ServiceModel;

    /// <summary>
    /// Unwrapped, so the body element is the one that MessageBodyMember names, with no extra
    /// wrapper around it.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public sealed class LicenseCheckRequest
    {
        [MessageBodyMember(Name = "LicenseCheck", Namespace = "http://tempuri.org/", Order = 0)]
        public BeltaVel.ServiceReference.LicenseCheckRequestBody Body;
    }

    [MessageContract(IsWrapped = false)]
    public sealed class LicenseCheckResponse
    {
        [MessageBodyMember(Name = "LicenseCheckResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public BeltaVel.ServiceReference.LicenseCheckResponseBody Body;
    }
}
