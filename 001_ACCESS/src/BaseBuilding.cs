using System;

using UnityEngine;

/// <summary>
/// Здание на базе.
/// </summary>
public class BaseBuilding : MonoBehaviour
{
    /// <summary>
    /// Описание состояния здания, полученного от сервера.
    /// </summary>
    public enum StateOnServer
    {
        /// <summary>
        /// Здание неизвестно серверу.
        /// </summary>
        unknown = 0,

        /// <summary>
        /// Здания не существует.
        /// </summary>
        nonExist = 1,

        /// <summary>
        /// Строительство идет.
        /// </summary>
        buildStarted = 2,

        /// <summary>
        /// Здание построено.
        /// </summary>
        builded = 3,
    }

    /// <summary>
    /// Типы зданий.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Управляющий центр.
        /// </summary>
        command_center = 1000,

        /// <summary>
        /// Лабаротория.
        /// </summary>
        laboratory,

        /// <summary>
        /// Арсенал.
        /// </summary>
        arsenal,

        /// <summary>
        /// Центр коммуникаций.
        /// </summary>
        communication_center,

        /// <summary>
        /// Склад.
        /// </summary>
        storage,

        /// <summary>
        /// Терминал номер 01, юг.
        /// </summary>
        terminal_01_shouth = 1010,

        /// <summary>
        /// Терминал номер 01, север.
        /// </summary>
        terminal_01_north,

        /// <summary>
        /// Терминал номер 01, восток.
        /// </summary>
        terminal_01_east,

        /// <summary>
        /// Терминал номер 01, запад.
        /// </summary>
        terminal_01_west
    }

    /// <summary>
    /// GetBuildingOfType and Build compare buildings by this field.
    /// </summary>
    public Type type;

    /// <summary>
    /// Время строительства (в секундах).
    /// </summary>
    public float buildTime;

    /// <summary>
    /// Состояние здания, полученное от сервера.
    /// </summary>
    public StateOnServer stateOnServer;

    /// <summary>
    /// Gets the selectable building on the field.
    /// </summary>
    public SelectableBuilding selectableBuilding { get; private set; }

    /// <summary>
    /// SelectableBuilding must be on the same object; Update reads it without a null check.
    /// </summary>
    void Start()
    {
        selectableBuilding = GetComponent<SelectableBuilding>();
    }

    void Update()
    {
        // The countdown runs only after placement and stops at zero, so buildTime == 0 means the
        // building is finished.
        if(selectableBuilding.placed == true && buildTime > 0f)
        {
            buildTime -= Time.deltaTime;
            if(buildTime < 0f)
            {
                buildTime = 0f;
            }
        }
    }
}
