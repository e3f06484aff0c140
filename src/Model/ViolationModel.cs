/*
 * Carries a violation's section, texts and ids; violationInfoGet fills all but violationId.
 */
namespace Connect.Driver.Model
{
    public class ViolationModel
    {
        public string section { get; set; }
        public string title { get; set; }
        public string detail { get; set; }
        public int violationId { get; set; }
        public int ruleId { get; set; }
    }
}
