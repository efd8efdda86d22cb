/*
 * Keeps two independently scaled clocks over Unity frame time: gameTime accumulates deltaTime
 * times the game scale, and guiDTime applies a separate GUI scale.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	
	//-----------------------------
	//
	//	Время игры 
	//
	//-----------------------------
	public class AppTimer: wqGlobalSingletonBehaviour<AppTimer> {
		float _guiTimeScale;
		float _gameTimeScale;
		public float gameTime;
		
		public float gameDTime {
			get {
				return Time.deltaTime* _gameTimeScale;
				}
		}
		public float guiDTime {
			get {
				return Time.deltaTime* _guiTimeScale;
				}
			}
		public float guiTimeScale {
			get {
				return _guiTimeScale;
			}
			set {
				_guiTimeScale = value;
			}
		}
		public float gameTimeScale {
			get {
				return _gameTimeScale;
				}
			set {
				// Listeners hear only real changes; a value approximately equal to the current one
				// raises no event.
				if (!Mathf.Approximately(_gameTimeScale, value)) {
                    _gameTimeScale = value;
                    if (event_GameTimeScaleChanged != null) {
                        event_GameTimeScaleChanged(value);
                    }
                }
				}
		}

        public event System.Action<float> event_GameTimeScaleChanged;
		
		public override void DoAwake() {
            base.DoAwake();
			_gameTimeScale = 1f;
			_guiTimeScale = 1f;
			gameTime = Time.time;
		}
		
		void Update () {
			// Example: with scale 0.5, gameTime advances half a second per real second.
			gameTime += gameDTime;
		}
	}

}
