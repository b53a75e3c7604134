/*
 * Request model for product classes: the constructor stores the company id and a lowercase
 * structure name, and GetParams turns the company id into the single request parameter.
 */
using System.Collections.Generic;
using LitJson;

namespace com.quavalia.vroom
{
    // 获取商品分类请求模型.
    public class GoodsClassRequestModel : RequestModel
    {
        public string company_id;
        public string structure;

        public GoodsClassRequestModel(CompanyInfo company, StructureType type)
            : base()
        {
            this.company_id = company.company_id;

            // The enum name is lowercased, so Tree gives "tree" and Flat gives "flat"; any other
            // value leaves structure null.
            switch (type)
            {
                case StructureType.Flat:
                    this.structure = StructureType.Flat.ToString().ToLower();
                    break;
                case StructureType.Tree:
                    this.structure = StructureType.Tree.ToString().ToLower();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A caller that gives no structure gets StructureType.Tree.
        /// </summary>
        public GoodsClassRequestModel(CompanyInfo company)
            : this(company, StructureType.Tree)
        { }

        /// <summary>
        /// Only company_id goes into the list, so the result always holds exactly one pair.
        /// </summary>
        public override List<KeyValuePair<string, string>> GetParams()
        {
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("company_id", this.company_id));

            return parameters;
        }
    }
}
