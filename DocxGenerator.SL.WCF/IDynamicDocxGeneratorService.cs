/*
 * Declares the service contract: both operations take an XML string and return file bytes.
 */
using System.ServiceModel;

namespace DocxGenerator.SL.WCF
{
    [ServiceContract]
    public interface IDynamicDocxGeneratorService
	{
        [OperationContract]
        byte[] GenerateDynamicDocx(string customXML);
        [OperationContract]
        byte[] GenerateDynamicPdf(string customXML);
	}
}
