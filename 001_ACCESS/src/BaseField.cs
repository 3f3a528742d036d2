using System;

using UnityEngine;

public class BaseField : MonoBehaviour
{

    /// <summary>
    /// Префабы ДОСТУПНЫХ зданий.
    /// </summary>
    public GameObject[] buildingPrefabs;

    /// <summary>
    /// DEBUG: цена постройки.
    /// </summary>
    public Int32 debugBuildTauPrice;


    /// <summary>
    /// DEBUG: price in Arg; it is returned for every terminal type.
    /// </summary>
    public Int32 debugBuildArgPrice;

    /// <summary>
    /// DEBUG: цена ускорения.
    /// </summary>
    public Int32 debugFastBuildTauPrice;

    private BuildingPlacer placer;

    void Start()
    {
        // Expects one BuildingPlacer in the scene; Build uses it without a check.
        placer = FindObjectOfType(typeof(BuildingPlacer)) as BuildingPlacer;
    }

    /// <summary>
    /// Получить здания нужного типа.
    /// </summary>
    public BaseBuilding GetBuildingOfType(BaseBuilding.Type type)
    {
        // Searches the whole scene and returns the first match, so if a type appears more than
        // once, which building is returned is not fixed.
        BaseBuilding[] buildings = FindObjectsOfType(typeof(BaseBuilding)) as BaseBuilding[];

        foreach (BaseBuilding building in buildings)
        {
            if(building.type == type)
            {
                return building;
            }
        }

        return null;
    }

    /// <summary>
    /// Узнать цену постройки терминала.
    /// </summary>
    /// <param name="type">Тип терминала.</param>
    /// <returns>Цена.</returns>
    public Int32 GetBuildArgPrice(BaseBuilding.Type type)
    {
        // Returns the same debug value whatever the type.
        return debugBuildArgPrice;
    }

    /// <summary>
    /// Узнать стоимость постройки здания.
    /// </summary>
    /// <param name="type">Тип здания.</param>
    /// <returns>Цена.</returns>
    public Int32 GetBuildTauPrice(BaseBuilding.Type type)
    {
        return debugBuildTauPrice;
    }

    /// <summary>
    /// Узнать стоимость ускорения постройки здания.
    /// </summary>
    /// <param name="type">Тип здания.</param>
    /// <returns>Цена.</returns>
    public Int32 GetFastBuildTauPrice(BaseBuilding.Type type)
    {
        return debugFastBuildTauPrice;
    }

    /// <summary>
    /// Новая постройка.<para/>
    /// Постройка выполняется на клиенте.<para/>
    /// Сразу запускается режим позиционирования здания, не отпуская мышь можно двигать объект по сетке (но не за рамку).<para/>
    /// Так как запрещения всегда можно отменить, списание ресурсов производится позднее.
    /// </summary>
    /// <param name="type">Тип строения.</param>
    /// <returns>Новое здание или null, в случае если построить запрашиваемое невозможно.</returns>
    public BaseBuilding Build(BaseBuilding.Type type)
    {
        // Only prefabs listed in buildingPrefabs can be built; each needs a BaseBuilding
        // component.
        foreach(GameObject prefab in buildingPrefabs)
        {
            if(prefab.GetComponent<BaseBuilding>().type == type)
            {
                // Returns the placer's new instance, not the prefab itself.
                GameObject building = placer.PlaceBuilding(prefab);
                return building.GetComponent<BaseBuilding>();
            }
        }

        return null;
    }
}
