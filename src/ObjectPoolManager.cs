using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {

    public Hashtable objectpools = new Hashtable();
    public static ObjectPoolManager instance = null;

    void Awake()
    {
        instance = this;
    }

    public void Prepare()
    {
        objectpools.Clear();
    }

    public void Create(string _resourcePath, string _name, int _size) //오브젝트 풀 하나씩 생성할 때 사용
    {
        Object _original = Resources.Load(_resourcePath);

        if (_original == null)
        {
            Debug.Log(_resourcePath + "가 존재하지 않습니다.");
            return;
        }

        Stack<GameObject> _stack = new Stack<GameObject>(_size);

		// 루프에 수행 동안 새로운 오브젝트 생성
		for (int i = 0;	i < _size; i++)
		{
			GameObject go = Instantiate(_original, new Vector3(100, 100, 100), Quaternion.identity) as GameObject;
			go.SetActive(false);//생성된 오브젝트는 activeSelf를 false로 만든다. 
			go.transform.parent = HierarchyMember.instance._ObjectPools;
			go.name = _name;
			
            _stack.Push(go);
        }

        objectpools.Add(_name,_stack); //생성 될 때마다 오브젝트 풀 해시테이블에 등록
	}
	   
	public GameObject GetGameObject(string _name, Transform _parentTrans = null) //실제 오브젝트 생성할 때 사용
	{
        Stack<GameObject> _stack = (Stack<GameObject>)objectpools[_name];

        if (_stack == null || _stack.Count == 0)
        {
            Debug.Log(_name + " has not have reserved gameObjct Pool ");
            return null;
        }

        GameObject _getGameObj = _stack.Pop();
        if(_parentTrans != null)
            _getGameObj.transform.parent = _parentTrans;

        _getGameObj.SetActive(true);//오브젝트 풀에서 가져오면 activeSelf true로
        return _getGameObj;
	}

	public void Release(string _name, GameObject _gameObj) //오브젝트 사용이 끝난 후 릴리즈 시켜줄 때 사용 스택에 오브젝트들을 저장 
	{
		Stack<GameObject> _stack = (Stack<GameObject>)objectpools[_name];
		
		_gameObj.SetActive(false);
		_gameObj.transform.parent = HierarchyMember.instance._ObjectPools;

		_stack.Push(_gameObj);
    }

    private void Destroy()
    {
        objectpools.Clear();
    }

    
}
