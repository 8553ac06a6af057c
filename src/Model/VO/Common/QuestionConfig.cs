/*
 * Plain record of one question with four answer texts and gold, diamond and experience rewards.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class QuestionConfig
	{
		public int sid;
		public string topic_dsec;
		public string answer_1;
		public string answer_2;
		public string answer_3;
		public string answer_4;
        public int gold;
        public int diamond;
        public int exp;
	}
}
