namespace App2
{
  using System.CodeDom.Compiler;
  using System.ServiceModel;

  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
  public sealed class LicenseServiceClient : System.ServiceModel.ClientBase<BeltaVel.ServiceReference.ValidLicenseSoap>, BeltaVel.ServiceReference.ValidLicenseSoap {

    public LicenseServiceClient() {}

    public LicenseServiceClient(string endpointConfigurationName) : 
        base(endpointConfigurationName) {}

    public LicenseServiceClient(string endpointConfigurationName, string remoteAddress) : 
        base(endpointConfigurationName, remoteAddress) {}

    public LicenseServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(endpointConfigurationName, remoteAddress) {}

    public LicenseServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(binding, remoteAddress) {}

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    LicenseCheckResponse BeltaVel.ServiceReference.ValidLicenseSoap.LicenseCheck(LicenseCheckRequest request) {
      return base.Channel.LicenseCheck(request);
    }

    public int CheckLicense(string OrderID, string License) {
      LicenseCheckRequest inValue = new LicenseCheckRequest();
      inValue.Body = new BeltaVel.ServiceReference.LicenseCheckRequestBody();
      inValue.Body.OrderID = OrderID;
      inValue.Body.License = License;
      LicenseCheckResponse retVal = ((BeltaVel.ServiceReference.ValidLicenseSoap)(this)).LicenseCheck(inValue);
      return retVal.Body.LicenseCheckResult;
    }
  }
}
