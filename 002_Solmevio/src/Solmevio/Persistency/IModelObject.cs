/*
 * Copies an object's state from an IRenrenorModel and back into one.
 */
namespace Solmevio.Persistency
{
	public interface IModelObject
	{
		void FromModel(IRenrenorModel pModel);
		void ToModel(IRenrenorModel pModel);
	}
}
