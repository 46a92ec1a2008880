/*
 * Holds a payment reply: error message and code, status and content.
 */
namespace BranoVik
{
    class PayResultEntity
    {
        public string error_msg { get; set; }
        public ContentData contentData { get; set; }
	public int error_code{ get; set; }
	public int status{ get; set; }
    }
}
