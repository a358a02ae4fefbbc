using System.Collections;

//sealed class to hashtable the Styles by name
[System.Reflection.DefaultMember("Item")]
public sealed class StyleRegistry{
	//current root style
	private Style pList;

	//keeps a hash table of all the Styles
	private Hashtable pHash;

	public StyleRegistry(Style a){
		//set head
		pList=a;

		//install hash table
		pHash=new Hashtable();
		// The root style is stored under a fixed name, so Find can reach it with that name.
		pHash.Add(DietOrganizer.str.generalDirectory,a);

	}

	//insert a new style into the hash table
	public void Add(Style sRoot){
		// Hashtable.Add throws if a style with the same name is already registered.
		pHash.Add(sRoot.Name(),sRoot);
	}

	//get current root
	public Style Root(){
		return pList;
	}
	public void Root(Style i){pList=i;}

	//retrieves a style with name
	public Style Find(string name){
		// Returns null for an unknown name.
		return (Style)pHash[name];
	}
}
