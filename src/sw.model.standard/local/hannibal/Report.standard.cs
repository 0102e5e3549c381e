/*
 * An empty model type: it declares no members and carries no data.
 */
namespace com.galnotia.sw.model.local.hannibal
{
    public class Report
    {
    }

}
