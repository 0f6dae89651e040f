/*
 * Keeps the ordered list of portrait panels stacked at the top left, and keeps each panel's
 * topLeftIdx equal to its list position. Adding appends at the end and removing shifts later
 * panels up; both flag every panel to redo its layout on its next Update. The list is a static
 * field created by the private constructor of the single instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class TopLeftHealthAgentManager
    {
        public static List<PortraitHealthAgent> _agents;

        private TopLeftHealthAgentManager()
        {
            _agents = new List<PortraitHealthAgent>();
        }

        public static TopLeftHealthAgentManager Singleton = new TopLeftHealthAgentManager();


        internal void AddElement(PortraitHealthAgent topLeftHealthAgent)
        {
            topLeftHealthAgent.topLeftIdx = _agents.Count;
            _agents.Add(topLeftHealthAgent);
        
            RecomputeAllTopLeft();
        }

        void RecomputeAllTopLeft()
        {
            for (int i = 0; i < _agents.Count; i++)
            {
                _agents[i].TopLeftNeedCompute = true;
                if (_agents[i].topLeftIdx != i)
                {
                    _agents[i].topLeftIdx = i;
                }
            }
        }

        internal void RemoveElement(PortraitHealthAgent topLeftHealthAgent)
        {
            // Removing an agent that is not in the list does nothing and triggers no layout pass.
            if (_agents.Contains(topLeftHealthAgent))
            {
                _agents.Remove(topLeftHealthAgent);
                RecomputeAllTopLeft();
            }
        }

        public int GetElementCount()
        {
            return _agents.Count;
        }
    }
