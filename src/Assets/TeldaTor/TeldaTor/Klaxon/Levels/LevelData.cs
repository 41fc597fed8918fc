/*
 * Decides which layer index comes next while a level is built: fixed layers first, then random
 * picks from an endless pool. GetNextLevel records its position in currentChunck, inEndless,
 * currentEndlessLayer and wasPrevCrust. GetCrustHeightInLayers reads that state to size a crust
 * from the following layer, so it relies on an earlier GetNextLevel call. A level counts as a
 * crust level when its fixed layers contain crustIdentifyingLayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    public List<int> layers { get; private set; }
    public List<int> endlesLayers { get; private set; }
    public Dictionary<int, List<int>> completeEndlessList { get; private set; }
    public string name;
    public bool inEndless;

    public bool IsCrustLevel;
    public int crustLayer;

    private int currentEndlessLayer;
    private int currentChunck;

    private bool wasPrevCrust;

    /// <summary>
    /// Old way of loading levels
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_layers"></param>
    public LevelData(string _name, LayerStruct[] _layers)
    {
        layers = new List<int>();
        endlesLayers = new List<int>();
        completeEndlessList = new Dictionary<int, List<int>>();
        name = _name;

        // Every entry but the last becomes one fixed layer picked at random from its options, with
        // all options kept in completeEndlessList by position; the last entry is the endless pool,
        // so at least one entry is needed.
        for (int i = 0; i < _layers.Length - 1; i++)
        {
            completeEndlessList.Add(i, _layers[i].layers);
            layers.Add(_layers[i].layers[UnityEngine.Random.Range(0, _layers[i].layers.Count)]);
        }
        endlesLayers = _layers[_layers.Length - 1].layers;

        CheckIsCrustLevel();
    }

    /// <summary>
    /// New Way of loading levels
    /// </summary>
    public LevelData(string _name, List<int> _layers)
    {
        // The endless pool stays null here, so GetNextLevel returns -1 once the fixed layers run
        // out.
        name = _name;
        layers = _layers;
        CheckIsCrustLevel();
    }

    public bool isInEndless(int _index)
    {
        // True once the index reaches the fixed layer count: with 10 fixed layers, index 10 is the
        // first endless one.
        return layers.Count <= _index;
    }

    public int GetCrustNb()
    {
        int _c = 0;
        for(int i = 0; i < layers.Count; i++)
        {
            if(layers[i] == DesignData.Instance.Settings.crustIdentifyingLayer)
            {
                _c++;
            }
        }

        return _c;
    }

    public void CheckIsCrustLevel()
    {
        // Stops at the first crust marker, so crustLayer then equals crustIdentifyingLayer.
        for(int i = 0; i < layers.Count; i++)
        {
            if(layers[i] == DesignData.Instance.Settings.crustIdentifyingLayer)
            {
                crustLayer = layers[i];
                IsCrustLevel = true;
                return;
            }
        }

        IsCrustLevel = false;
    }

    public int GetCrustHeightInLayers(List<LayerPrefab> _layersPrefabs, bool isEndlessLevel)
    {
        // Height starts at 1 for the crust, then adds the next layer's circle count if that layer
        // is multi-layer, or 1 if not; a next layer with 3 circles gives 4.
        int _crustHeight = 1;
        LayerController _layerController = null;
        LayerPrefab _layerPrefab = null;
        if (isEndlessLevel)
        {
            if (!inEndless)
            {
                // On the last fixed layer the next layer is a random pick from the endless pool;
                // inside the pool, the layer from the latest GetNextLevel call is used.
                if (currentChunck + 1 == layers.Count)
                {
                    _layerPrefab = _layersPrefabs[endlesLayers[UnityEngine.Random.Range(0, endlesLayers.Count)]];
                }
                else
                {
                    _layerPrefab = _layersPrefabs[layers[currentChunck + 1]];
                }
            }
            else
            {
                _layerPrefab = _layersPrefabs[currentEndlessLayer];
            }

            _layerController = _layerPrefab.GetComponent<LayerController>();

            if (_layerController.IsMultiLayer)
                _crustHeight += _layerController.layerCircles.Count;
            else
                _crustHeight++;
        }
        else
        {
            // For a level that is not endless, a fixed height of 20 is returned when the current
            // chunk is three before the end.
            if (currentChunck == layers.Count - 3)
                return 20;

            _layerPrefab = _layersPrefabs[layers[currentChunck + 1]];
            _layerController = _layerPrefab.GetComponent<LayerController>();
            if (_layerController.IsMultiLayer)
                _crustHeight += _layerController.layerCircles.Count;
            else
                _crustHeight++;
        }

        return _crustHeight;
    }

    /// <summary>
    /// Used in Level Loader 
    /// </summary>
    /// <param name="_currentIndex">Current progression index progression</param>
    public int GetNextLevel(int _currentIndex)
    {
        if (layers != null && layers.Count > _currentIndex)
        {
            inEndless = false;
            currentChunck = _currentIndex;
            // Marks that a fixed crust layer was just served, so the first endless call returns a
            // pool layer rather than another crust.
            if (IsCrustLevel && layers[_currentIndex] == DesignData.Instance.Settings.crustIdentifyingLayer)
                wasPrevCrust = true;

            return layers[_currentIndex];
        }

        // Past the fixed layers of a crust level whose current level is endless, calls alternate:
        // after a non-crust layer the call returns the crust marker and sets wasPrevCrust, and the
        // next one picks from the pool and clears it.
        if (endlesLayers != null && endlesLayers.Count > 0)
        {
            inEndless = true;
            if (IsCrustLevel && GameManager.Instance.levelController.currentLevel.isendless)
            {
                if (wasPrevCrust)
                {
                    currentEndlessLayer = endlesLayers[UnityEngine.Random.Range(0, endlesLayers.Count)];
                    wasPrevCrust = false;
                }
                else
                {
                    wasPrevCrust = true;
                    return DesignData.Instance.Settings.crustIdentifyingLayer;
                }
            }
            else
                currentEndlessLayer = endlesLayers[UnityEngine.Random.Range(0, endlesLayers.Count)];

            return currentEndlessLayer;
        }

        // -1 means nothing is left to serve, because there is no pool or the pool is empty.
        return -1;
    }
}
