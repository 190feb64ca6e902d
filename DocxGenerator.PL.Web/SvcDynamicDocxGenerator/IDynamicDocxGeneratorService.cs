namespace DocxGenerator.PL.Web.SvcDynamicDocxGenerator {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcDynamicDocxGenerator.IDynamicDocxGeneratorService")]
    public interface IDynamicDocxGeneratorService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicDocx", ReplyAction="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicDocxResponse")]
        byte[] GenerateDynamicDocx(string customXML);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicDocx", ReplyAction="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicDocxResponse")]
        System.IAsyncResult BeginGenerateDynamicDocx(string customXML, System.AsyncCallback callback, object asyncState);
        
        byte[] EndGenerateDynamicDocx(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicPdf", ReplyAction="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicPdfResponse")]
        byte[] GenerateDynamicPdf(string customXML);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicPdf", ReplyAction="http://tempuri.org/IDynamicDocxGeneratorService/GenerateDynamicPdfResponse")]
        System.IAsyncResult BeginGenerateDynamicPdf(string customXML, System.AsyncCallback callback, object asyncState);
        
        byte[] EndGenerateDynamicPdf(System.IAsyncResult result);
    }
}
