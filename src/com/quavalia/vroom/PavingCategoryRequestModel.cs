/*
 * Request for paving categories keyed by company; company must be non-null.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	public class PavingCategoryRequestModel : RequestModel
	{
		public string company_id;

		public PavingCategoryRequestModel(CompanyInfo company)
		{
			this.company_id = company.company_id;
		}
	}
}
