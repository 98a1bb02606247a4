using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// Wraps one bundled XML asset. Every query parses the whole text again and returns its values as
/// strings in document order.
/// </summary>
public class XMLHandler {
	
	//	ATRIBUTOS
	public TextAsset xmlAsset;

	//	METODOS
	public XMLHandler(TextAsset xml) {
		xmlAsset = xml;
	}
	

	//	Consumibles
	public List<List<string>> GetAllConsumablesFromXml() {
		
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList consumablesXML = reader.GetElementsByTagName("consumable");
		List<List<string>> consumablesAttSet = new List<List<string>>();
		
		for(int i=0; i<consumablesXML.Count; i++) {
			
			//	Consumible
			List<string> consumableAttCollection = new List<string>();
			// Rows are id, name, then one value per "set" child. A missing id or name attribute
			// throws.
			consumableAttCollection.Add(consumablesXML[i].Attributes["id"].Value);						// 0. id
			consumableAttCollection.Add(consumablesXML[i].Attributes["name"].Value);					// 1. nombre
			
			//	Hijos del nodo
			if(consumablesXML[i].HasChildNodes) {
				foreach(XmlNode child in consumablesXML[i]) {
					//	Cantidad por set de powerUp
					if(child.Name == "set") {
						// Only the first attribute of each set is read, so the attribute order in
						// the XML matters.
						consumableAttCollection.Add(child.Attributes[0].Value);
					}
				}
			}
			
			//	Lo integro a la lista general de consumables
			consumablesAttSet.Add(consumableAttCollection);
		}
		
		//	Retorno todos los consumables	
		return consumablesAttSet;
	}

	//	Datos de los niveles (id, nombre y sets de powerups)
	public List<List<string>> GetAllLevelsInfoFromXml() {
		
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList levelsXML = reader.GetElementsByTagName("levelInfo");
		List<List<string>> lvlAtt = new List<List<string>>();
		
		for(int i=0; i<levelsXML.Count; i++) {
			
			List<string> lvl = new List<string>();
			// Level attributes are read by position, so id must come first and name second.
			lvl.Add(levelsXML[i].Attributes[0].Value);		//	id
			lvl.Add(levelsXML[i].Attributes[1].Value);		//	nombre
			
			//	Hijos del nodo
			if(levelsXML[i].HasChildNodes) {
				foreach(XmlNode child in levelsXML[i]) {
					//	Cantidad por set de powerUp
					if(child.Name == "set") {
						lvl.Add(child.Attributes[0].Value);
					}
				}
			}
			
			//	Lo integro a la lista general de niveles
			lvlAtt.Add(lvl);
		}
		
		//	Niveles
		return lvlAtt;
		
	}

	//	Unlockables por nivel
	public List<List<string>> GetUnlockablesByLevel(string levelId) {
		
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		// The search stops at the first matching level id. With no match the result is an empty
		// list.
		XmlNodeList allUnlockablesXML = reader.GetElementsByTagName("level");
		List<List<string>> allUnlockables = new List<List<string>>();
		
		for(int i=0; i<allUnlockablesXML.Count; i++) {
			
			if(allUnlockablesXML[i].Attributes["id"].Value == levelId) {
				
				foreach(XmlNode unlockable in allUnlockablesXML[i].ChildNodes) {
					//	Unlockable por nivel
					if(unlockable.Name == "unlockable") {
						List<string> pair = new List<string>();
						// Each unlockable becomes a pair made of its first two attributes, in XML
						// order.
						pair.Add(unlockable.Attributes[0].Value);
						pair.Add(unlockable.Attributes[1].Value);
						
						allUnlockables.Add(pair);
					}
				}
				
				break;
			}
			
		}
		
		//	Unlockables a desbloquear
		return allUnlockables;
		
	}

	//	Listado de los achievements y sus atributos
	public List<List<string>> GetAchievementsInfo() {
		
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList achievementXML = reader.GetElementsByTagName("achievement");
		List<List<string>> achAtt = new List<List<string>>();
		
		for(int i=0; i<achievementXML.Count; i++) {
			
			List<string> ach = new List<string>();
									
			//	Hijos del nodo
			foreach(XmlNode child in achievementXML[i]) {
				//	Atributos del sub nodo
				if(child.NodeType == XmlNodeType.Element) ach.Add( child.Attributes[0].Value );			//	typeAtt
			}
						
			//	Lo integro a la lista general de achievements
			achAtt.Add(ach);
		}
		
		//	Achievements
		return achAtt;
		
	}

	//	Obtengo las caracteristicas e id del grupo de enemigos específico
	public ArrayList GetUnitAttributesFromXml(string unitId, string unitType) {

		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		// The tag name is supplied by the caller, so one method serves any unit kind.
		XmlNodeList unitsXML = reader.GetElementsByTagName(unitType);
		ArrayList unitAttSet = new ArrayList();	
		
		for(int i=0; i<unitsXML.Count; i++) {
			
			//	Verificar id del mounstruo
			if(unitsXML[i].Attributes["id"].Value == unitId) {
				unitAttSet.Add(unitId);												// 0. id
				
				unitAttSet.Add( unitsXML[i].Attributes["name"].Value );				// 1. nombre
				
				// Atributos
				if(unitsXML[i].HasChildNodes) {
					foreach( XmlNode child in unitsXML[i].ChildNodes ) {
						//	Cantidad por set de powerUp
						if(child.Name == "set") {
							// The list mixes strings from set values and List<string> for
							// immunities, in the order the children appear. Callers must check the
							// type of each element.
							unitAttSet.Add(child.Attributes[0].Value);
						}
						//	Inmunidades
						if(child.Name == "immunity" && child.HasChildNodes) {
							List<string> immunityList = new List<string>();
							foreach(XmlNode immunity in child.ChildNodes) {
								immunityList.Add(immunity.Attributes[0].Value);
							}
							unitAttSet.Add(immunityList);
						}
					}
				}
				
				break;
			}
			
		}
		
		return unitAttSet;	
	}

	//	Todos los tipos de mounstruos
	public List<ArrayList> GetAllUnitAttributesFromXml(string unitType) {
		
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList unitsXML = reader.GetElementsByTagName(unitType);
		List<ArrayList> unitListAttSet = new List<ArrayList>();		
		
		for(int i=0; i<unitsXML.Count; i++) {

			ArrayList set = new ArrayList();
			// Same layout as GetUnitAttributesFromXml, but with one entry for every unit of the
			// type.
			set.Add(unitsXML[i].Attributes["id"].Value);							// 0. id			
			set.Add(unitsXML[i].Attributes["name"].Value);							// 1. nombre
	
			// Atributos
			if(unitsXML[i].HasChildNodes) {			
				foreach( XmlNode child in unitsXML[i].ChildNodes ) {
					//	Cantidad por set de powerUp
					if(child.Name == "set") {
						set.Add(child.Attributes[0].Value);
					}
					//	Inmunidades
					if(child.Name == "immunity" && child.HasChildNodes) {
						List<string> immunityList = new List<string>();
						foreach(XmlNode immunity in child.ChildNodes) {
							immunityList.Add(immunity.Attributes[0].Value);
						}
						set.Add(immunityList);
					}		
				}
			}

			//	Integro el set a la lista general
			unitListAttSet.Add(set);
		}
		
		return unitListAttSet;	
	}
	
	//	Lista de hordas (y sus atributos) de un nivel
	public ArrayList GetWavesFromXml() {

		XmlDocument reader = new XmlDocument();
		ArrayList waveListAtt = new ArrayList();

		reader.LoadXml(xmlAsset.text);		
		
		XmlNodeList wavesXML = reader.GetElementsByTagName("wave");		
		
		//	Registro de la info de cada horda
		for(int i=0; i<wavesXML.Count; i++) {
			
			//	Atributos primarios
			ArrayList generalInfo = new ArrayList();
			ArrayList waveParams = new ArrayList();
			
			// generalInfo starts with id and bonus, followed by a pair of values for each spawn.
			generalInfo.Add(wavesXML[i].Attributes["id"].Value);				// Numero de horda			
			generalInfo.Add(wavesXML[i].Attributes["bonus"].Value);				// Cantidad de powerUp aleatorios a obtener al completar
			
			//	Hijos del nodo
			if(wavesXML[i].HasChildNodes) {
				// Only the wave's first child is read; its children are the spawns.
				foreach( XmlNode waveChild in wavesXML[i].ChildNodes[0].ChildNodes ) {

					//	Atributos del sub - nodo
					generalInfo.Add(waveChild.Attributes[0].Value);				// mounstruo type id					
					// Spawn attributes are read by position: the first is the type id, the second
					// the delay.
					generalInfo.Add(waveChild.Attributes[1].Value);				// delay time @ spawn

					ArrayList secAtt = new ArrayList();

					// Registro los atributos opcionales de los mounstruos
					if(waveChild.HasChildNodes) {	

	                    foreach (XmlNode child in waveChild) {

							// Children with no children of their own add nothing, so secAtt only
							// lists groups of name/value pairs.
							if(child.HasChildNodes) {
								ArrayList atts = new ArrayList();
								foreach(XmlNode specialAtt in child.ChildNodes) {
									atts.Add( specialAtt.Attributes[0].Value );			//	Nombre del atributo
									atts.Add( specialAtt.Attributes[1].Value );			//	Valor del cambio al atributo
								}
								secAtt.Add(atts);
							}
	                    }
					}

					//	Injerto la lista
					waveParams.Add(secAtt);
					
				}
			}

			WaveMajor waveMajor = new WaveMajor();
			waveMajor.SetWaveAttributes(generalInfo, waveParams);

			waveListAtt.Add(waveMajor);
		}		
	
		return waveListAtt;
	}

	//	Upgrades de cualquier elemento (tools, skills, armors..), retorna lista de ramas
	public List<List<System.Collections.Generic.List<string>>> GetAllTypeUpgradesFromXML(string type) {

		//	XML data
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList xmlNode = reader.GetElementsByTagName(type);	
		
		//	Cada rama
		List<List<string>> treeAtt = new List<List<string>>();
		List<string> trapInfoHeader;

		//	Conjunto de arboles de mejoras
		List<List<List<string>>> treesList = new List<List<List<string>>>();

		for(int i=0; i<xmlNode.Count; i++) {
			
			//	Registro la info del header: id, nombre y set de powerups
			trapInfoHeader = new List<string>();
			// Both lists are recreated for each element so trees do not share rows.
			treeAtt = new List<List<string>>();
			
			trapInfoHeader.Add(xmlNode[i].Attributes["id"].Value);				// con este me obtengo toda la info (solo necesito el id)
			trapInfoHeader.Add(xmlNode[i].Attributes["name"].Value);
			
			if(xmlNode[i].HasChildNodes) {
				//	Recorro cada rama
				foreach(XmlNode child in xmlNode[i].ChildNodes) {		

					
					//	Guardo el set de powerups y los atributos del arbol
					if(child.Name == "set") {
						trapInfoHeader.Add(child.Attributes[0].Value);			//	Cantidad de powerups por set		
					}
					if(child.Name == "upgrades") {
						// The header is added once for each "upgrades" child, so set children must
						// come before it to be included. An element without "upgrades" yields an
						// empty tree.
						treeAtt.Add (trapInfoHeader);							// Registro el id y la infobasica de la trampa
						if(child.HasChildNodes) {
							foreach(XmlNode branchIter in child.ChildNodes) {
								List<string> branchAttSet = new List<string>();
								//	Recorro los tiers del arbol
								branchAttSet.Add(branchIter.Attributes["id"].Value);
								branchAttSet.Add(branchIter.Attributes["name"].Value);
								branchAttSet.Add(branchIter.Attributes["effect"].Value);
								branchAttSet.Add(branchIter.Attributes["description"].Value);
								
								//	Atributos de las mejoras
								foreach(XmlNode level in branchIter.ChildNodes) {
									if(level.Name == "level") {
										branchAttSet.Add(level.Attributes["value"].Value);
									}
								}
	
								//	Injerto tier en el arbol
								treeAtt.Add(branchAttSet);
							}
	
						}

					}
				} 
			}

			treesList.Add(treeAtt);
		}

		return treesList;
	}

	//	Upgrades trampa seleccionada, retorna lista con todas las ramas
	public List<List<string>> GetTypeUpgradesFromXML(string id, string type) {

		//	XML data
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList xmlNode = reader.GetElementsByTagName(type);	
		
		//	Cada rama
		List<List<string>> treeAtt = new List<List<string>>();
		List<string> trapInfoHeader;
		
		for(int i=0; i<xmlNode.Count; i++) {
			
			//	La trampa que busco
			if(xmlNode[i].Attributes["id"].Value == id) {
				
				//	Registro la info del header: id, nombre y set de powerups
				trapInfoHeader = new List<string>();
				trapInfoHeader.Add(id);				// con este me obtengo toda la info (solo necesito el id)
				trapInfoHeader.Add(xmlNode[i].Attributes["name"].Value);
				
				if(xmlNode[i].HasChildNodes) {
					
					//	Recorro cada rama
					foreach(XmlNode child in xmlNode[i].ChildNodes) {		
						
						//	Atributos de la base
						if(child.Name == "set") {
							// Set values after the "upgrades" child are added to the same header
							// list that is already in treeAtt, so they still appear in row 0.
							trapInfoHeader.Add(child.Attributes[0].Value);			//	Cantidad de powerups por set		
						}
						
						//	Recorro los tiers del arbol
						if(child.Name == "upgrades") {
							//	Apilo la base | no es validad en el chequeo de upgrades
							treeAtt.Add (trapInfoHeader);
							if(child.HasChildNodes) {

								foreach(XmlNode branchIter in child.ChildNodes) {
									List<string> branchAttSet = new List<string>();
									//	Attributs del tier
									branchAttSet.Add(branchIter.Attributes["name"].Value);
									branchAttSet.Add(branchIter.Attributes["effect"].Value);
									branchAttSet.Add(branchIter.Attributes["description"].Value);
									
									//	Atributos de las mejoras
									foreach(XmlNode level in branchIter.ChildNodes) {
										if(level.Name == "level") {
											branchAttSet.Add(level.Attributes["value"].Value);
										}
									}
								
									//	Injerto tier en el arbol
									treeAtt.Add(branchAttSet);
								}
							}
						}
					}
					
				}
				
				//	Terminado el ciclo, me retiro y retorno el arbol de mejoras
				break;
			}
			
		}
		
		//	Retorno arbol de mejoras
		return treeAtt;
	}
		
	//	Upgrades trampa seleccionada, retorna lista con todas las ramas (son 3 árboles)
	public List<List<string>> GetSkillsUpgradesFromXML(string skillId) {
		
		//	XML data
		XmlDocument reader = new XmlDocument();
		reader.LoadXml(xmlAsset.text);
		
		XmlNodeList xmlNode = reader.GetElementsByTagName("skill");	
		
		//	Cada rama
		List<List<string>> treeAtt = new List<List<string>>();
		List<string> trapInfoHeader;
		
		for(int i=0; i<xmlNode.Count; i++) {
			
			//	La trampa que busco
			if(xmlNode[i].Attributes["id"].Value == skillId) {
				
				//	Registro la info del header: id, nombre y set de powerups
				trapInfoHeader = new List<string>();
				trapInfoHeader.Add(skillId);				// con este me obtengo toda la info (solo necesito el id)
				trapInfoHeader.Add(xmlNode[i].Attributes["name"].Value);
				
				if(xmlNode[i].HasChildNodes) {
					
					//	Recorro cada rama
					foreach(XmlNode child in xmlNode[i].ChildNodes) {		
						
						//	Atributos de la base
						if(child.Name == "set") {
							trapInfoHeader.Add(child.Attributes[0].Value);			//	Cantidad de powerups por set		
						} else if(child.Name == "upgrades") {
							//	Apilo la base | no es validad en el chequeo de upgrades
							treeAtt.Add (trapInfoHeader);
						}
						
						//	Recorro los tiers del arbol
						if(child.Name == "upgrades") {
							if(child.HasChildNodes) {
							
								foreach(XmlNode branchIter in child.ChildNodes) {
									List<string> branchAttSet = new List<string>();
									//	Attributs del tier
									branchAttSet.Add(branchIter.Attributes["id"].Value);
									branchAttSet.Add(branchIter.Attributes["name"].Value);
									branchAttSet.Add(branchIter.Attributes["effect"].Value);
									branchAttSet.Add(branchIter.Attributes["description"].Value);
									
									//	Atributos de las mejoras
									foreach(XmlNode level in branchIter.ChildNodes) {
										if(level.Name == "level") {
											branchAttSet.Add(level.Attributes["value"].Value);
										}
									}
									
									//	Injerto tier en el arbol
									treeAtt.Add(branchAttSet);
								}
							}
						}
					}
					
				}
				
				//	Terminado el ciclo, me retiro y retorno el arbol de mejoras
				break;
			}
			
		}
		
		//	Retorno arbol de mejoras
		return treeAtt;
	}

}
